using System.Linq;
using static TypingGameKit.InputSequence;
using UnityEngine;

public class AutoTyper : MonoBehaviour
{
    /// <summary>
    ///     Time in seconds to pause the auto typer after last manual input
    ///     This is done to circumvent the auto typer interfering with manual input
    /// </summary>
    [Tooltip("Time in seconds to pause the auto typer after last manual input")]
    [SerializeField]
    private float _manualInputCooldown = 3.0f;

    /// <summary>
    ///     The WPM at witch the auto typer will type.
    /// </summary>
    [Tooltip("The WPM at witch the auto typer will type.")]
    [SerializeField]
    private float _typingWPM = 60.0f;

    private float _coolDown;
    private char _lastAddedInput;

    private void Start()
    {
        Debug.Log("Auto Typer Started", gameObject);
    }


    private void LateUpdate()
    {
        // Unscaled time keeps the typing rate independent of Time.timeScale.
        _coolDown -= Time.unscaledDeltaTime;

        CheckForUserInput();

        if (_coolDown > 0)
        {
            return;
        }

        AutoType();
        // This assumes 5 characters per word. At 60 WPM that gives 60 / 300 = 0.2 s per character.
        _coolDown = 60.0f / (_typingWPM * 5.0f);
    }

    private void CheckForUserInput()
    {
        var section = InputHandler.ReceivedInputs;
        // Any input that doesn't contain the character this typer added is treated as manual and
        // pauses auto typing for _manualInputCooldown.
        if (section.Length > 0 && !section.Contains(_lastAddedInput))
        {
            _coolDown = _manualInputCooldown;
        }

        // Cleared every frame, so an auto-typed character is excused for only one check.
        _lastAddedInput = '\0';
    }

    /// <summary>
    ///     Tries to find a target, will target first with highest priority, or random if none is found.
    ///     This will then type one character toward that target, unless no target is found.
    /// </summary>
    private void AutoType()
    {
        var sequence = Manager.TargetedSequences.FirstOrDefault();

        if (sequence == null)
        {
            // With no targeted sequence, a random one is picked by ordering on random keys.
            sequence = Manager.Sequences.OrderBy(_ => UnityEngine.Random.Range(0f, 1.0f)).FirstOrDefault();
        }

        if (sequence == null)
        {
            return;
        }

        // A finished sequence types nothing, but the cooldown is still reset after the call.
        if (sequence.RemainingText.Length > 0)
        {
            InputHandler.AddInput(sequence.RemainingText[0]);
            _lastAddedInput = sequence.RemainingText[0];
        }
    }
}
