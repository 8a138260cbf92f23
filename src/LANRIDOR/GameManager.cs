using UnityEngine;

namespace LANRIDOR
{
    /// <summary>
    /// Holds the scene's sounds, HUD and managers, and takes a level's result.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public AudioSource switchSound;
        public AudioSource accidentSound;
        public GameText TimeInfo;
        public GameText CarsInfo;
        public GameText AccidentInfo;
        public StatBar TensionBar;
        public StatBar AccidentsBar;
        public LevelManager levelManager;
        public CarManager carManager;

        static GameManager instance;

        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<GameManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Moves the stored 1-based "levelCurrent" on to the next level while there is one, and
        /// counts the result for ads.
        /// </summary>
        public void Win(int stars)
        {
            Debug.Log("level " + (Game.currentLevel + 1) + " won with " + stars + " stars");
            if (Game.currentLevel + 1 < levelManager.levels.Count)
            {
                PlayerPrefs.SetInt("levelCurrent", Game.currentLevel + 2);
            }
            AdsControl.Instance.CountWinLose();
        }

        public void Lose()
        {
            Debug.Log("level " + (Game.currentLevel + 1) + " lost");
            AdsControl.Instance.CountWinLose();
        }
    }
}
