/*
 * Shows a centred game-over window with the current run's score and the stored best, broken down
 * into science, population and materials with their multipliers. Submit is the entry point: it
 * loads the stored bests from PlayerPrefs, keeps the highest run score seen, promotes it to best
 * if it beats the stored one, and saves. Open and Close only toggle ShowScores, which gates all
 * drawing in OnGUI. While drawn, the window registers its rectangle with GameCamera so clicks on
 * it do not rotate the camera or select planets.
 */
using System;
using UnityEngine;

public class EndScreen : MonoBehaviour
{
    /// <summary>
    /// Current-run values; Submit only overwrites them with a higher score, so they hold the best
    /// submission since the last Clear.
    /// </summary>
    public float Score = 0.0f;
    public float Population = 0.0f;
    public float Science = 0.0f;
    public float Materials = 0.0f;
    public float BestScore = 0.0f;
    public float BestPopulation = 0.0f;
    public float BestScience = 0.0f;
    public float BestMaterials = 0.0f;
    public bool ShowScores = false;
    public bool HighScore = false;

    /// <summary>
    /// Weights applied to the raw amounts in Submit; they are also shown next to each amount in the
    /// window.
    /// </summary>
    public float PopulationMultiplier = 1.0f;
    public float MaterialsMultiplier = 0.25f;
    public float ScienceMultiplier = 0.5f;

    public float Width = 400.0f;
    public float Height = 300.0f;

    /// <summary>
    /// Scroll offset for the body of the window, kept across frames so the scroll position
    /// persists.
    /// </summary>
    private Vector2 _scroll = new Vector2();

    void Start()
    {
    }

    void Update()
    {
    }

    void OnGUI()
    {
        if (!ShowScores)
            return;

        // A lower depth draws this window above GUI drawn at higher depths.
        GUI.depth = -2;
        GUI.skin = GameCamera.GUISkin;
        var prevColor = GUI.color;
        // Centres the window: on a 1280x720 screen with the default 400x300 size, the top-left
        // corner is at (440, 210).
        Rect rect = new Rect(Screen.width * 0.5f - Width * 0.5f, Screen.height * 0.5f - Height * 0.5f, Width, Height);
        GUILayout.BeginArea(rect, GUI.skin.box);
        // OnGUI runs several times per frame, once per event; registering only on the Layout pass
        // adds the rectangle once per frame. GameCamera clears the list at the end of each
        // LateUpdate, so the rectangle must be registered again every frame the window is shown.
        if (Event.current.type == EventType.Layout)
        {
            GameCamera.BlockMouseRect(rect);
        }
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal("box");
        GUILayout.Label("Game Over", "center");
        GUILayout.EndHorizontal();
        GUILayout.Space(10.0f);

        _scroll = GUILayout.BeginScrollView(_scroll);

        const float labelWidth = 150.0f;
        const float amountWidth = 140.0f;
        const float multiplierWidth = 60.0f;
        GUILayout.Label("You gather your resources into huge ships and leave the star system in an attempt to bring life elsewhere...");
        GUILayout.Space(20.0f);
        // Each coloured row changes GUI.color, so the colour saved at the start is restored before
        // the plain headings and buttons.
        GUI.color = prevColor;
        GUILayout.Label("Score", "center");
        GUILayout.BeginVertical("box");
        GUILayout.TextField(String.Format("{0:0}", Score));
        GUI.color = Planet.ScienceColor;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Science level", GUILayout.Width(labelWidth));
        GUILayout.Label(Planet.DisplayAmount(Science), "value", GUILayout.Width(amountWidth));
        GUILayout.Label(String.Format("x{0}", ScienceMultiplier), "value", GUILayout.Width(multiplierWidth));
        GUILayout.EndHorizontal();
        GUI.color = Planet.PopulationColor;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Population", GUILayout.Width(labelWidth));
        GUILayout.Label(Planet.DisplayAmount(Population), "value", GUILayout.Width(amountWidth));
        GUILayout.Label(String.Format("x{0}", PopulationMultiplier), "value", GUILayout.Width(multiplierWidth));
        GUILayout.EndHorizontal();
        GUI.color = Planet.MaterialsColor;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Materials", GUILayout.Width(labelWidth));
        GUILayout.Label(Planet.DisplayAmount(Materials), "value", GUILayout.Width(amountWidth));
        GUILayout.Label(String.Format("x{0}", MaterialsMultiplier), "value", GUILayout.Width(multiplierWidth));
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.Space(20.0f);
        GUI.color = prevColor;
        GUILayout.Label("Best", "center");
        GUILayout.BeginVertical("box");
        GUILayout.TextField(String.Format("{0:0}", BestScore));
        GUI.color = Planet.ScienceColor;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Science level", GUILayout.Width(labelWidth));
        GUILayout.Label(Planet.DisplayAmount(BestScience), "value", GUILayout.Width(amountWidth));
        GUILayout.Label(String.Format("x{0}", ScienceMultiplier), "value", GUILayout.Width(multiplierWidth));
        GUILayout.EndHorizontal();
        GUI.color = Planet.PopulationColor;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Population", GUILayout.Width(labelWidth));
        GUILayout.Label(Planet.DisplayAmount(BestPopulation), "value", GUILayout.Width(amountWidth));
        GUILayout.Label(String.Format("x{0}", PopulationMultiplier), "value", GUILayout.Width(multiplierWidth));
        GUILayout.EndHorizontal();
        GUI.color = Planet.MaterialsColor;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Materials", GUILayout.Width(labelWidth));
        GUILayout.Label(Planet.DisplayAmount(BestMaterials), "value", GUILayout.Width(amountWidth));
        GUILayout.Label(String.Format("x{0}", MaterialsMultiplier), "value", GUILayout.Width(multiplierWidth));
        GUILayout.EndHorizontal();
        GUI.color = prevColor;
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // Clears the stored best values on disk as well as on screen, because Reset calls Save.
        if (GUILayout.Button("Reset", GUILayout.Width(140.0f)))
            Reset();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(2.0f);
        GUILayout.EndVertical();

        GUILayout.EndScrollView();

        GUILayout.Space(10.0f);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Close", GUILayout.Width(140.0f)))
            Close();

        GUILayout.FlexibleSpace();
        // Reloads the scene named "Game" to start a new run.
        if (GUILayout.Button("Try again", GUILayout.Width(140.0f)))
            Application.LoadLevel("Game");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.Space(5.0f);
        GUILayout.EndArea();

    }

    public void Open()
    {
        ShowScores = true;
    }

    public void Close()
    {
        ShowScores = false;
    }

    /// <summary>
    /// Load runs first so the comparison below uses the persisted best rather than whatever the
    /// fields held. Example with the default multipliers: science 100, population 50 and materials
    /// 40 give 100*0.5 + 50*1 + 40*0.25 = 110.
    /// </summary>
    public void Submit(float population, float materials, float science)
    {
        Load();

        var score = science * ScienceMultiplier + population * PopulationMultiplier + materials * MaterialsMultiplier;
        if (score > Score)
        {
            Science = science;
            Population = population;
            Materials = materials;
            Score = score;
        }

        // Compares the kept run score, not the just-submitted one, so a lower later submission can
        // still confirm an earlier run high score against the stored best.
        if (Score > BestScore)
        {
            HighScore = true;
            BestScore = Score;
            BestScience = Science;
            BestPopulation = Population;
            BestMaterials = Materials;
        }

        Save();
    }

    /// <summary>
    /// Resets only the current-run values, so the next Submit in a new run is not compared against
    /// an old run's score.
    /// </summary>
    public void Clear()
    {
        Science = 0.0f;
        Population = 0.0f;
        Materials = 0.0f;
        Score = 0.0f;
    }

    public void Reset()
    {
        BestScore = 0.0f;
        BestScience = 0.0f;
        BestMaterials = 0.0f;
        BestPopulation = 0.0f;
        Save();
    }

    public void Save()
    {
        PlayerPrefs.SetFloat("BestScore", BestScore);
        PlayerPrefs.SetFloat("BestPopulation", BestPopulation);
        PlayerPrefs.SetFloat("BestScience", BestScience);
        PlayerPrefs.SetFloat("BestMaterials", BestMaterials);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        // PlayerPrefs.GetFloat returns 0 for a missing key, so on first play every best starts at
        // zero.
        BestScore = PlayerPrefs.GetFloat("BestScore");
        BestPopulation = PlayerPrefs.GetFloat("BestPopulation");
        BestScience = PlayerPrefs.GetFloat("BestScience");
        BestMaterials = PlayerPrefs.GetFloat("BestMaterials");
    }

}
