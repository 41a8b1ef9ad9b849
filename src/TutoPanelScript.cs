/*
 * Shows a tutorial panel one image from TutoImages at a time. One button, labelled through
 * MultiPurposeButton, advances with Click and closes the panel on the last slide. Its parent
 * object is hidden for one second after every slide change. The close button stays hidden for two
 * seconds unless the tutorial was finished before, which Close records in SecurePlayerPrefs.
 */
using TalroDor;
using SecPlayerPrefs;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutoPanelScript : MonoBehaviour
{
    public List<GameObject> TutoImages;
    public Button Xbutton;
    public Text MultiPurposeButton;
    private int index = 0;


    public TutoPanelScript() { }


    // Start is called before the first frame update
    private void Start()
    {
      

        if (SecurePlayerPrefs.GetBool("AlreadyShownTutorial", false))
        {
            ShowXButton();
        }
        else
        {
            Xbutton.gameObject.SetActive(false);
            StartCoroutine(DelayShowSkipButton());
        }

        ShowNextSlide();
        StartCoroutine(DelayShowMultipurposeButton());
    }

    private void ShowNextSlide()
    {
        // Only the image at index is active. With an empty list nothing is shown, and the first
        // Click closes the panel.
        for (int i = 0; i < TutoImages.Count; i++)
        {
            if (i == index)
            {
                TutoImages[i].SetActive(true);
            }
            else
            {
                TutoImages[i].SetActive(false);
            }
        }

        MultiPurposeButton.text = "Next";
    }



    private void Next()
    {

        index++;

        ShowNextSlide();

        // Set after ShowNextSlide, which resets the label to "Next". With three images, clicks
        // move index to 1, then to 2 with this label, and the next click closes.
        if(index >= TutoImages.Count - 1)
        {
            MultiPurposeButton.text = "Let's go !";
        }

        StartCoroutine(DelayShowMultipurposeButton());



    }

    public void Click()
    {
        if (index < TutoImages.Count - 1)
        {
            Next();
        }
        else
        {
            Close();
        }
    }


    public void Close()
    {
        SecurePlayerPrefs.SetBool("AlreadyShownTutorial", true);
        gameObject.SetActive(false);
    }



    private void ShowXButton()
    {
        Xbutton.gameObject.SetActive(true);
    }

    private IEnumerator DelayShowSkipButton()
    {
        yield return new WaitForSeconds(2);
        ShowXButton();

    }

    private IEnumerator DelayShowMultipurposeButton()
    {
        HideMultipurposeButton();
        yield return new WaitForSeconds(1);

        ShowMultipurposeButton();

    }

    private void ShowMultipurposeButton()
    {
        MultiPurposeButton.transform.parent.gameObject.SetActive(true);
    }

    private void HideMultipurposeButton()
    {
        MultiPurposeButton.transform.parent.gameObject.SetActive(false);

    }

}
