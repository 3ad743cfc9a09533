/*
 * Copies this image's sprite onto the phone image when OnClickOnThisImage is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhonePhotoChanger : MonoBehaviour
{
    public Image phoneImage;
    public Image thisImage;

    void Start()
    {

    }

    void Update()
    {
        
    }
    public void OnClickOnThisImage()
    {
        phoneImage.sprite = thisImage.sprite;
    }
}
