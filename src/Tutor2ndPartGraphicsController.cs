using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shows move, tap and shoot prompts from CoverSystem state, following either a scripted sequence
/// or free play.
/// </summary>
public class Tutor2ndPartGraphicsController : MonoBehaviour
{
    //determines wether you are in a scripted scene or not
    public bool scripted;
    //index represents the enemy, where index+1 = xth living enemy
    [SerializeField]
    bool[] enemyDudes = { true, true, true, true, true }; //list of enemies alive

    //these bools will determine which directional instructions we should display
    [SerializeField]
    bool shootLeft, shootRight, up, left, right, tap, imageUp;

    public GameObject textForMovement, textForShooting, tapText, shootText, moveText, moveLeftImg, moveRightImg,
           shootLeftImg, shootRightImg, shootUpImg;
    public CoverSystem CS2;
    //True if you are in a scripted scene, false otherwise
    private bool _scripted;
    
    void Awake()
    {
        // The mode is copied once here, so changing scripted afterwards does not switch between
        // scripted and free prompts.
        _scripted = scripted;
        HideAll();
        CS2.OnEnemyDeath += MarkEnemyDead;
        CS2.OnCombatEnd += EndTutorial;
        // Starts disabled. The handlers subscribed above still record enemy deaths and combat end
        // while it is disabled.
        enabled = false;
    }

    void Update()
    {
        // While IsMoveItBitch() returns false nothing is recomputed, and the prompts keep
        // whatever state was last shown.
        if (CS2.IsMoveItBitch())
        {
            if (_scripted)
            {
                UpdateScripted();
            }
            else
            {
                UpdateFree();
            }
        }
    }
    void UpdateScripted()
    {
        // Every prompt flag except imageUp is cleared each frame. imageUp persists, so each
        // tap-side block runs once per stay in a position, until some branch clears it again.
        shootLeft = shootRight = up = left = right = tap = false;
        // Branches are tested in order and the first match wins. The enemyDudes checks select
        // which step of the sequence applies at the same position.
        if (CS2.GetCurrentLine() == 0 && CS2.GetCoverPosition() == 0)
        { //if in left spot, and playerIndex is same as selfIndex
            CS2.EnterForthState();
            left = true;
        }

        else if (CS2.GetCurrentLine() == 0 && CS2.GetCoverPosition() == 1 && enemyDudes[0])
        {//if in right spot, and playerIndex is same as selfIndex
            if (CS2.IsAimPointExist())
            {
                imageUp = false;
                up = true;
                CS2.EnterFifthState();
            }
            else
            {
                if (!imageUp)
                {
                    imageUp = true;
                    tap = true;
                    CS2.StartAiming();
                    CS2.EnterThirdState();
                    CS2.HighLightOn(0);
                }
            }


        }
        else if (CS2.GetCurrentLine() == 0 && CS2.GetCoverPosition() == 1 && !enemyDudes[0] && enemyDudes[1])
        {//if in right spot, and playerIndex is same as selfIndex
            if (CS2.IsAimPointExist())
            {
                imageUp = false;
                up = true;
                CS2.EnterFifthState();
            }
            else
            {
                if (!imageUp)
                {
                    imageUp = true;
                    tap = true;
                    CS2.StartAiming();
                    CS2.EnterThirdState();
                    CS2.HighLightOn(1);
                }



            }

        }

        else if (CS2.GetCurrentLine() == 0 && CS2.GetCoverPosition() == 1 && !enemyDudes[0] && !enemyDudes[1])
        {//if in right spot, and playerIndex is same as selfIndex
            imageUp = false;
            left = true;
            CS2.EnterForthState();
        }

        else if (CS2.GetCurrentLine() == 0 && CS2.GetCoverPosition() == 2 && enemyDudes[2])
        {//if in right spot, and playerIndex is same as selfIndex
            
            if (CS2.IsAimPointExist())
            {
                imageUp = false;
                shootLeft = true;
                CS2.EnterForthState();
            }
            else
            {
                if (!imageUp)
                {
                    imageUp = true;
                    tap = true;
                    CS2.StartAiming();
                    CS2.EnterThirdState();
                    CS2.HighLightOn(2);
                }
            }
        }

        else if (CS2.GetCurrentLine() == 1 && CS2.GetCoverPosition() == 2 && enemyDudes[3])
        {//if in right spot, and playerIndex is same as selfIndex
            if (CS2.IsAimPointExist())
            {
                imageUp = false;
                up = true;
                CS2.EnterFifthState();
            }
            else
            {
                if (!imageUp)
                {
                    imageUp = true;
                    tap = true;
                    CS2.StartAiming();
                    CS2.EnterThirdState();
                }
                CS2.HighLightOn(1);
            }
            
            
        }
        else if (CS2.GetCurrentLine() == 1 && CS2.GetCoverPosition() == 2 && !enemyDudes[3])
        {//if leader is in middle
            right = true;
            CS2.EnterFirstState();
        }

        else if (CS2.GetCurrentLine() == 1 && CS2.GetCoverPosition() == 1)
        {//if player in middle position
            if (CS2.IsAimPointExist())
            {
                imageUp = false;
                up = true;
                CS2.EnterFifthState();
            }
            else
            {
                if (!imageUp)
                {
                    imageUp = true;
                    tap = true;
                    CS2.StartAiming();
                    CS2.EnterThirdState();
                }
                CS2.HighLightOn(0);
            }


        }

        else
        {
            // No branch matched. Clearing imageUp lets the tap-side calls run again the next time
            // such a branch is reached.
            imageUp = false; /*error no pos found*/
        }
        ShowInstructions();
    }

    void UpdateFree()
    {
        shootLeft = shootRight = up = left = right = false;
        if (CS2.IsAimPointExist())
        {
            // Cover types other than these three show no shooting prompt.
            switch (CS2.CurrentCoverType())
            {
                case CoverType.LOW:
                    up = true;
                    break;
                case CoverType.TALL_L:
                    shootLeft = true;
                    break;
                case CoverType.TALL_R:
                    shootRight = true;
                    break;
            }
        }
        else if (CS2.GetIsReadyToShoot())
        {
            // Example: with CurrentLinePointsCount() returning 3, a GetCoverPosition() of 0 shows
            // only right, 2 only left, and 1 both.
            if (CS2.GetCoverPosition() > 0)
            {
                left = true;
            }
            if (CS2.GetCoverPosition() < CS2.CurrentLinePointsCount() - 1)
            {
                right = true;
            }
        }

        ShowInstructions();
    }
    void HideAll()
    {
        tapText.SetActive(false);
        shootText.SetActive(false);
        moveText.SetActive(false);
        textForMovement.SetActive(false);
        textForShooting.SetActive(false);
        moveLeftImg.SetActive(false);
        moveRightImg.SetActive(false);
        shootLeftImg.SetActive(false);
        shootRightImg.SetActive(false);
        shootUpImg.SetActive(false);
    }
   
    /// <summary>
    /// Unsubscribes both handlers, so later deaths and combat ends no longer reach this component.
    /// </summary>
    void EndTutorial()
    {
        HideAll();
        CS2.OnEnemyDeath -= MarkEnemyDead;
        CS2.OnCombatEnd -= EndTutorial;
        enabled = false;
    }
    
    /// <summary>
    /// The same flags drive two text sets: shootText and moveText in scripted mode, textForShooting
    /// and textForMovement in free mode. The images are shared. up counts as a shooting prompt.
    /// </summary>
    void ShowInstructions()
    {
        tapText.SetActive(tap);
        shootText.SetActive((shootLeft || shootRight || up) && _scripted);
        moveText.SetActive((left || right) && _scripted);
        textForShooting.SetActive((shootLeft || shootRight || up) && !_scripted);
        textForMovement.SetActive((left || right) && !_scripted);
        shootLeftImg.SetActive(shootLeft);
        shootRightImg.SetActive(shootRight);
        shootUpImg.SetActive(up);
        moveLeftImg.SetActive(left);
        moveRightImg.SetActive(right);
    }

    /// <summary>
    /// Clears the lowest-index entry still true, whichever enemy actually died, so entries fall in
    /// order from 0 to 4. After five calls, further calls change nothing.
    /// </summary>
    void MarkEnemyDead()
    {
        if (enemyDudes[0])
        {
            enemyDudes[0] = false;
        }
        else if (enemyDudes[1])
        {
            enemyDudes[1] = false;
        }
        else if (enemyDudes[2])
        {
            enemyDudes[2] = false;
        }
        else if (enemyDudes[3])
        {
            enemyDudes[3] = false;
        }
        else if (enemyDudes[4])
        {
            enemyDudes[4] = false;
        }
    }
}
