using UnityEngine;
using UnityEngine.UI;


public class GameUI : MonoBehaviour {

    private static GameUI s_instance;

    public static GameUI instance {
        get {
            if (s_instance == null) {
                s_instance = FindObjectOfType<GameUI>();
            }
            return s_instance;
        }
    }

    public HPBar healthBar;
    public Text scoreText;
    public Text finalScoreText;

    public ModalPanel inGameDisplay;
    // the title screen may have several types of modal panels displaying credit info, etc. 
    // this one is the main side where the game is waiting for the user to tap to begin
    public ModalPanel tapToBeginPanel; 
    public ModalPanel failurePanel;

    void Awake() {
        inGameDisplay.SetAlpha(0f, 0f);    
        failurePanel.SetAlpha(0f, 0f);
    }

    public void DisplayScore(int score) {
        scoreText.text = score.ToString();
    }

    public void DisplayFinalScore(int score) {
        finalScoreText.text = string.Format("SCORE {0}", score.ToString());
    }

    public void UpdateHealth(int hp) {
        healthBar.SetPercent((float)hp / GameManager.instance.startHP);
    }

    public void OnTapToBeginPanelHideStart () {
        GameManager.instance.ChangeState (GameState.TitleScreenToPlaying);
    }

    public void OnFailurePanelHideStart () {
        // restart the game from the failure screen into playing mode
        GameManager.instance.ChangeState (GameState.FailureScreenToPlaying);
    }
}
