using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Save-slot screen of the menu scene; a slot button starts the game in that slot.
/// </summary>
public class Load : MonoBehaviour
{
    /// <summary>
    /// The active save slot: 0 in the menu, 1 to 3 in a game.
    /// </summary>
    public static int NewGame;
    public string GameText1 = "New Game";
    public string GameText2 = "New Game";
    public string GameText3 = "New Game";
    public bool gameActicve1;
    public bool gameActicve2;
    public bool gameActicve3;

    private void Awake()
    {
        NewGame = 0;
    }

    private void Start()
    {
        GameSelectionData data = SaveSystem.LoadGames();
        if (data != null)
        {
            GameText1 = data.GameText1;
            GameText2 = data.GameText2;
            GameText3 = data.GameText3;
            gameActicve1 = data.GameActive1;
            gameActicve2 = data.GameActive2;
            gameActicve3 = data.GameActive3;
        }
    }

    public void GameButton(int slot)
    {
        NewGame = slot;
        if (slot == 1)
        {
            gameActicve1 = true;
            GameText1 = "Game 1";
        }
        else if (slot == 2)
        {
            gameActicve2 = true;
            GameText2 = "Game 2";
        }
        else if (slot == 3)
        {
            gameActicve3 = true;
            GameText3 = "Game 3";
        }
        SaveSystem.SaveGames(this);
        SceneManager.LoadScene("GameScene");
    }
}
