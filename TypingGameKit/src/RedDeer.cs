/*
 * Drives a red deer's Animator from the keyboard by setting named bool parameters every frame.
 * Start caches the Animator, and Update first flips a Caps Lock flag, then clears leftover flags
 * based on the current state of layer 0, then runs one block per key press or release. Caps Lock
 * picks trot over walk for W, A and D, and holding Right Shift turns A/D into run turns. All
 * blocks run in order within a frame, so when several set the same bool, the last call decides its
 * value.
 */
using UnityEngine;

public class RedDeer : MonoBehaviour
{
    /// <summary>
    /// Set once in Start. Update calls it without checking for null, so the GameObject needs an
    /// Animator.
    /// </summary>
    Animator reddeer;

    /// <summary>
    /// Starts false and flips on each Caps Lock press that Update sees, so it counts presses rather
    /// than reading the keyboard's actual lock state.
    /// </summary>
    bool CapsLockOn;


    // Start is called before the first frame update
    void Start()
    {
        // Looks up the Animator on this same GameObject once, so Update doesn't search for it
        // every frame.
        reddeer = GetComponent<Animator>();

    }

    // Update is called once per frame

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.CapsLock))
        {
            // The flag flips before any movement block below runs, so a Caps Lock press in the
            // same frame as A or D already decides the trot variant.
            CapsLockOn = !CapsLockOn;
        }

        
        // These checks read layer 0 only. Once the controller is in trot, the run-turn flags are
        // cleared so they don't stay set from an earlier Shift turn.
        if (reddeer.GetCurrentAnimatorStateInfo(0).IsName("trot"))
        {
            reddeer.SetBool("runleft", false);
            reddeer.SetBool("runright", false);
        }

        if (reddeer.GetCurrentAnimatorStateInfo(0).IsName("run"))
        {
            reddeer.SetBool("trotleft", false);
            reddeer.SetBool("trotright", false);
            reddeer.SetBool("idle", false);
            reddeer.SetBool("jump", false);
        }

        // Reaching idle clears most movement, look, eat and attack flags. The idle, backward,
        // jump, die and lay-transition flags are not cleared here.
        if (reddeer.GetCurrentAnimatorStateInfo(0).IsName("idle"))
        {
            reddeer.SetBool("lookleft", false);
            reddeer.SetBool("lookright", false);
            reddeer.SetBool("walkleft", false);
            reddeer.SetBool("walkright", false);
            reddeer.SetBool("walk", false);
            reddeer.SetBool("trot", false);
            reddeer.SetBool("trotleft", false);
            reddeer.SetBool("trotright", false);
            reddeer.SetBool("run", false);
            reddeer.SetBool("runleft", false);
            reddeer.SetBool("runright", false);
            reddeer.SetBool("eat", false);
            reddeer.SetBool("attack", false);
        }

        // Both transition flags are cleared once lay is reached, so each arrow-key press fires its
        // transition only once.
        if (reddeer.GetCurrentAnimatorStateInfo(0).IsName("lay"))
        {
            reddeer.SetBool("idletolay", false);
            reddeer.SetBool("laytoidle", false);
        }
                // stop walking/trotting
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D))
        {
            // With Caps Lock on, the block further down also sets trot true, so releasing A leaves
            // both walk and trot true.
            reddeer.SetBool("walk", true);
            reddeer.SetBool("walkleft", false);
            reddeer.SetBool("walkright", false);
            reddeer.SetBool("trotleft", false);
            reddeer.SetBool("trotright", false);
            
 
        }
        // This runs whether or not Caps Lock is on. With Caps Lock on, the trot block below also
        // sets trotleft, so walkleft and trotleft end up true together.
        if (Input.GetKeyDown(KeyCode.A))
        {
            // walkleft
               
                reddeer.SetBool("idle", false);
                reddeer.SetBool("lookleft", true);
                reddeer.SetBool("walkleft", true);
                reddeer.SetBool("walk", false);

                
                
         
        }
        if (Input.GetKeyDown(KeyCode.D))
        {

            // walkright
                 
                reddeer.SetBool("idle", false);
                reddeer.SetBool("lookright", true);
                reddeer.SetBool("walkright", true);
                reddeer.SetBool("walk", false);
                
         }
               // start trotting
        if (Input.GetKeyDown(KeyCode.A) && CapsLockOn)
        {
           
               // trotleft
                reddeer.SetBool("trotleft", true);
                reddeer.SetBool("trot", false);
                reddeer.SetBool("run", false);

        }
        if (Input.GetKeyDown(KeyCode.D) && CapsLockOn)
        {

            // trotright
                reddeer.SetBool("trotright", true);
                reddeer.SetBool("trot", false);
                reddeer.SetBool("run", false);
            
         }
               // stop running
        if ((Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D)) && CapsLockOn)
        { 
                reddeer.SetBool("trot", true);
                reddeer.SetBool("trotleft", false);
                reddeer.SetBool("trotright", false);
                reddeer.SetBool("run", false);

 
        }
        
        // Only the W press depends on Caps Lock. The two W release blocks further down set
        // identical values, so releasing W always returns to idle.
        if (Input.GetKeyDown(KeyCode.W) && !CapsLockOn)
        {
            // walking
                reddeer.SetBool("walk", true);
                reddeer.SetBool("idle", false);
                reddeer.SetBool("trot", false);



        }
        if (Input.GetKeyDown(KeyCode.W) && CapsLockOn)
        {
            // trotting



                reddeer.SetBool("trot", true);
                reddeer.SetBool("idle", false);
                reddeer.SetBool("walk", false);
           
        }
        if (Input.GetKeyUp(KeyCode.W) && !CapsLockOn)
        {
            // stillstand
                reddeer.SetBool("idle", true);
                reddeer.SetBool("walk", false);
                reddeer.SetBool("trot", false);  



        }
        if (Input.GetKeyUp(KeyCode.W) && CapsLockOn)
        {
            // stillstand
                reddeer.SetBool("idle", true);
                reddeer.SetBool("walk", false);
                reddeer.SetBool("trot", false);  

        }
        // S is handled independently of Caps Lock and Shift: the press sets backward, and the
        // release sets idle and clears backward.
        if (Input.GetKeyDown(KeyCode.S))
        {
            // backward
           
                reddeer.SetBool("backward", true);
                reddeer.SetBool("idle", false);
           
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            // down to idle
          
                reddeer.SetBool("idle", true);
                reddeer.SetBool("backward", false);

            
        }
        // Releasing Right Shift falls back to trot rather than walk, even with Caps Lock off.
        if (Input.GetKeyDown(KeyCode.RightShift))
        {
            // run
          
                reddeer.SetBool("trot", false);
                reddeer.SetBool("trotleft", false);
                reddeer.SetBool("trotright", false);
                reddeer.SetBool("run", true);
           
        }
        if (Input.GetKeyUp(KeyCode.RightShift))
        {
            // stop running
                reddeer.SetBool("run", false);
                reddeer.SetBool("trot", true);
                reddeer.SetBool("runleft", false);
                reddeer.SetBool("runright", false);
                reddeer.SetBool("trotleft", false);
                reddeer.SetBool("trotright", false);
                reddeer.SetBool("walk", false);

        }

        // Because this runs after the plain release blocks, it overrides them. Example: Shift
        // held, Caps Lock on, release A gives walk true, then trot true, then trot false, run
        // true, walk false, so the deer stays in run.
        if (Input.GetKey(KeyCode.RightShift) && Input.GetKeyUp(KeyCode.A))
        {
            // stop running left
            
                reddeer.SetBool("trot", false);
                reddeer.SetBool("runleft", false);
                reddeer.SetBool("runright", false);
                reddeer.SetBool("trotleft", false);
                reddeer.SetBool("trotright", false);
                reddeer.SetBool("run", true);
                reddeer.SetBool("walk", false);
           
        }
        if (Input.GetKey(KeyCode.RightShift) && Input.GetKeyUp(KeyCode.D))
        {
            // stop running right
          
                reddeer.SetBool("trot", false);
                reddeer.SetBool("runleft", false);
                reddeer.SetBool("runright", false);
                reddeer.SetBool("trotleft", false);
                reddeer.SetBool("trotright", false);
                reddeer.SetBool("run", true);
                reddeer.SetBool("walk", false);
           
        }

        // Releasing a Shift run turn clears runleft. Pressing A still sets lookleft and walkleft
        // earlier in the frame, and this block doesn't clear them.
        if (Input.GetKey(KeyCode.RightShift) && Input.GetKeyDown(KeyCode.A))
        {
            // runleft
            
                reddeer.SetBool("trot", false);
                reddeer.SetBool("runleft", true);
                reddeer.SetBool("runright", false);
                reddeer.SetBool("trotleft", false);
                reddeer.SetBool("trotright", false);
                reddeer.SetBool("run", false);
                reddeer.SetBool("walk", false);
           
        }
        if (Input.GetKey(KeyCode.RightShift) && Input.GetKeyDown(KeyCode.D))
        {
            // runright
              
                reddeer.SetBool("trot", false);
                reddeer.SetBool("runleft", false);
                reddeer.SetBool("runright", true);
                reddeer.SetBool("trotleft", false);
                reddeer.SetBool("trotright", false);
                reddeer.SetBool("run", false);
                reddeer.SetBool("walk", false);
           
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            //  eat

                reddeer.SetBool("eat", true);
                reddeer.SetBool("idle", false);

            
        }
        // Arrow keys are passed by their Input name strings rather than KeyCode values.
        if (Input.GetKeyDown("down"))
        {
            // idle to lay

                reddeer.SetBool("idletolay", true);
                reddeer.SetBool("idle", false);

      
        }
        // Clears lay, but no code here ever sets lay true.
        if (Input.GetKeyDown("up"))
        {
            // lay to idle
 
                reddeer.SetBool("laytoidle", true);
                reddeer.SetBool("lay", false);
    
       
        }
        // Attack stays true until the controller reaches idle, where the state check above clears
        // it.
        if (Input.GetKeyDown(KeyCode.F))
        {
            // attack
             
                reddeer.SetBool("attack", true);
                reddeer.SetBool("idle", false);
                reddeer.SetBool("run", false);
          
        }

        // GetKey rather than GetKeyDown, so jump is set again every frame while Space is held.
        // Jump is cleared only when the controller is in the run state.
        if (Input.GetKey(KeyCode.Space))
        {
            // jump
               
                reddeer.SetBool("jump", true);
                reddeer.SetBool("run", false);
                reddeer.SetBool("runleft", false);
                reddeer.SetBool("runright", false);

            

        }
        // Nothing in this class clears die once it is set.
        if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            // die

                reddeer.SetBool("idle", false);
                reddeer.SetBool("die", true);

        }
    }
}
