/*
 * Keeps one persistent manager across scene loads, reachable through the static instance, and sets
 * background and frame-rate behaviour. Each LateUpdate records the active scene's build index and
 * applies isCursorOn to the cursor. It also offers exits to the title scene or the desktop.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System;
using PixelCrushers.DialogueSystem;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    //cursor settings
    public bool isCursorOn = true;
    public bool isUIOn; //check if the mouse is on UI or off UI
    public bool isDebugModeOn; //this is to check if the cheat mode is toggled or not

    public LoggingLevel loggingLevel;

    public int currentSceneIndex;


    void Awake()
    {
        Application.runInBackground = false;
        Application.targetFrameRate = 60;


        //Singleton
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }


        //Destroy duplicate misses
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
    }


    void LateUpdate()
    {
        currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        // Running in LateUpdate means flag changes made during any Update this frame apply in the
        // same frame; a hidden cursor is also locked.
        Cursor.visible = isCursorOn ? true : false;
        Cursor.lockState = isCursorOn ? CursorLockMode.None : CursorLockMode.Locked;
    }

    public void ExitToMainMenu()
    {
        try
        {
            SceneManager.LoadScene("TitleScreen");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ExitToDesktop()
    {
        Application.Quit();
    }
}
