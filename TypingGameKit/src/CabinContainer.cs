/*
 * Pages an Image through a sprite array, one index step per call, hiding each arrow button at its
 * end of the array and showing the opposite one again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CabinContainer : MonoBehaviour
{
    public Image cabin;
    public Sprite[] sprites;

    int imgIndex;
    public GameObject rightButton;
    public GameObject LeftButton;

    public void NextImage()
    {
        cabin.sprite = sprites[++imgIndex];
        if(imgIndex == sprites.Length-1)
        {
            rightButton.SetActive(false);
        }
        LeftButton.SetActive(true);
    }

    public void PreviousImage()
    {
        cabin.sprite = sprites[--imgIndex];
        if (imgIndex == 0)
        {
            LeftButton.SetActive(false);
        }
        rightButton.SetActive(true);
    }
}
