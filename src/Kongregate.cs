/*
 * Keeps one persistent component that asks the host page to load the Kongregate API, naming its
 * own GameObject for the callback, then parses the returned user details. Awake keeps the first
 * instance across scene loads and destroys later copies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Kongregate : MonoBehaviour
{
    private bool isKongregate;
    private int userId;
    private UI_Scripts _ui_script;
    private static Kongregate instance;

    private string username = "NothingMuch";
    private string gameAuthToken = string.Empty;

    // Use this for initialization
    void Start()
    {
        // The typeof guard leaves the page untouched outside Kongregate, so the callback never
        // runs and the username stays Guest.
        Application.ExternalEval(
            "if(typeof(kongregateUnitySupport) != 'undefined'){" +
            "kongregateUnitySupport.initAPI('" + this.gameObject.name + "', 'OnKongregateAPILoaded');" +
            "};"
        );
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(transform.gameObject);

            username = "Guest";
            _ui_script = transform.Find("/UI Scripts").GetComponent<UI_Scripts>();
        }
        else
        {
            // The duplicate hands its scene's UI_Scripts to the surviving instance before it is
            // destroyed.
            instance._ui_script = transform.Find("/UI Scripts").GetComponent<UI_Scripts>();
            Destroy(gameObject);
        }
    }

    void OnKongregateAPILoaded(string userInfoString)
    {
        isKongregate = true;
        Debug.Log("Kongregate API Loaded");
        _ui_script.ShowInfoBar("Connected to Kongregate");
        string[] @params = userInfoString.Split('|');
        // Expects a string such as "12|name|token"; a non-numeric id or fewer than three fields
        // throws here.
        userId = int.Parse(@params[0]);
        username = @params[1];
        gameAuthToken = @params[2];
    }
}
