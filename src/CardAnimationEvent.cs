using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handlers called by animation events on a reward card. When the card animation ends, the Image is
/// hidden. For rewards other than COIN or NONE the interstitial popup opens, and for NONE coin
/// particles are absorbed from this card's position. UnAnim runs in every case.
/// </summary>
public class CardAnimationEvent : MonoBehaviour {

    public GameOverCards gameOverCard;
    public GameObject InterPopUp;
    public GameObject CardImage;

    void OnDisable() {
       
    }

    public void OnAnimationFinish() {
        GetComponent<Image>().enabled = false;
        if (gameOverCard.data != RewardType.COIN && gameOverCard.data != RewardType.NONE )
        {
            //invoke Pop up
            InterPopUp.SetActive(true);
              
        }else if(gameOverCard.data == RewardType.NONE)
        {
            gameOverCard.particleCoinAnim.SetOriginByTransform(transform.position);
            gameOverCard.particleCoinAnim.AbsortionParticlesHandler();
        }
               
        gameOverCard.UnAnim();


      

    }

    public void OnInterFinish() {
      
        
        // Opens the card popup, hides the card image if one is set, then closes the interstitial.
        gameOverCard.AnimatorPopUpCardOpen();
        if(CardImage != null)
        {
            CardImage.SetActive(false);
        }
        InterPopUp.SetActive(false);
    }

    public void OnAnimationOut() {
        GetComponent<Animator>().Play("InterOut");
    }
      
}
