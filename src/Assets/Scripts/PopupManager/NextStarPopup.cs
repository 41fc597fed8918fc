/*
 * Announces a star just earned in a score run. OpenPopup writes the next target score and plays
 * the star sound when sound is enabled in saved data. For one to three stars it shows only the
 * matching star object and plays its animation. At three stars the next-score text is hidden and
 * the third-star container is shown instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextStarPopup : MenuPopup
{
    [SerializeField]
    private AudioSource starPopup;

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private Text nextScoreText;
    [SerializeField]
    private GameObject oneStar;
    [SerializeField]
    private GameObject secondStar;
    [SerializeField]
    private GameObject thridStar;
    [SerializeField]
    private GameObject thirdStarContainer;
    
    [SerializeField]
    private Animation firstStarAnimation;
    [SerializeField]
    private Animation secondStarAnimation;
    [SerializeField]
    private Animation thirdStartAnimation;

    private bool waitAnimStarted = false;

    public void OpenPopup(int currentStars, int _currentPoints, int _nextPoints)
    {
        // The text is set even for three stars, where case 3 then hides it.
        nextScoreText.text = "NEXT STAR AT SCORE " + _nextPoints;
        if (GameManager.Instance.userData.savedData.SoundOn)
        {
            starPopup.Play();
        }

        // Stars 1 and 2 differ only in which star object and animation they use; both hide the
        // third-star container.
        switch (currentStars)
        {
            case 1:
                nextScoreText.gameObject.SetActive(true);
                thirdStarContainer.SetActive(false);
                oneStar.SetActive(true);
                secondStar.SetActive(false);
                thridStar.SetActive(false);
                firstStarAnimation.Play();

                break;
            case 2:
		        nextScoreText.gameObject.SetActive(true); 
                thirdStarContainer.SetActive(false);
                oneStar.SetActive(false);
                secondStar.SetActive(true);
                thridStar.SetActive(false);
                secondStarAnimation.Play();
				
                break;
            case 3:
		        nextScoreText.gameObject.SetActive(false); 
                thirdStarContainer.SetActive(true);
                oneStar.SetActive(false);
                secondStar.SetActive(false);
                thridStar.SetActive(true);
                thirdStartAnimation.Play();

                break;
            // Any other count hides all three stars but leaves the next-score text and the
            // third-star container as the last opening set them.
            default:
                oneStar.SetActive(false);
                secondStar.SetActive(false);
                thridStar.SetActive(false);
                break;
        }

        Open();
    }

    public void ClosePopup()
    {
            Close();
    }

    public void PlaySound()
    {
        ActionsController.Instance.SendPlayButtonSound();
    }


}
