/*
 * Shows a paged help window over the game and nearly pauses play while it is open. Pages are Page
 * subclasses kept in a list in display order. OnGUI draws the current page inside a centred box
 * with a title bar, a scroll view and Previous, Next and Close buttons. CurrentPage is the shared
 * state: a value from 1 to Pages.Count selects a page, and any larger value hides the window.
 * Open, called from Start, goes back to the first page and slows time; Close hides the window and
 * restores normal time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// One-based index into Pages. Close sets it to int.MaxValue, which OnGUI treats as hidden.
	/// Values below 1 are not guarded and would index out of range in OnGUI.
	/// </summary>
	public int		CurrentPage		= 1;
	/// <summary>
	/// Size in pixels of the window box, which OnGUI centres on the screen.
	/// </summary>
	public int		Width			= 400;
	public int		Height			= 300;
	
	/// <summary>
	/// Base type for the pages. OnGUI puts Title in the header and calls Display inside the scroll
	/// view, so a page only lays out its own body.
	/// </summary>
	public class Page
	{
		public virtual string	Title	{ get { return "Tutorial"; }}

		public virtual void Display() {}
	}

	public class IntroductionPage : Page
	{
		public override string Title	{ get { return "Tutorial"; }}

		public override void Display()
		{
			GUILayout.Label("Growing Star", "center");
			GUILayout.Space(10);
			GUILayout.Label("Preserve life on your planets until it's time to evacuate.");
			GUILayout.Space(10);
			GUILayout.Label("This tutorial will give you more details ;)");
			GUILayout.Label("Re-open it at anytime by pressing [?].");
			GUILayout.Space(10);
			GUILayout.Label("Press [Next] to continue...");
		}
	}

	public class ObjectivePage : Page
	{
		public override string Title	{ get { return "Objective"; }}
		
		public override void Display()
		{
			GUILayout.Label("Life exists on a single planet in a remote star system.");
			GUILayout.Space(10);
			GUILayout.Label("The star is about to grow into a supernova.");
			GUILayout.Space(10);
			GUILayout.Label("Preserve life and evacuate the system before it becomes unsustainable.");
			GUILayout.Space(10);
			GUILayout.Label("Develop industry, science, and population on your starting planet.");
			GUILayout.Space(10);
			GUILayout.Label("Expand life to other planets before you run out of resources or get too close to the sun.");
			GUILayout.Space(10);
			GUILayout.Label("Build up resources on one planet until you think it's time to send your civilization across the galaxy.");
		}
	}

	public class NavigationPage : Page
	{
		public override string Title	{ get { return "Controls"; }}

		public override void Display()
		{
			GUILayout.Label("Mouse", "center");
			GUILayout.Space(10);
			GUILayout.Label("Click anywhere    Select closest planet");
			GUILayout.Label("Click + drag      Rotate view");
			GUILayout.Label("Right click       Send ship");
			GUILayout.Label("Mouse wheel       Zoom view");
			GUILayout.Space(15);
			GUILayout.Label("UI", "center");
			GUILayout.Space(10);
			GUILayout.Label("Left side         Adjust planet priorities");
			GUILayout.Label("Right side        Speed up time, mute, end game");
			GUILayout.Space(15);
			GUILayout.Label("Press [Evacuate] to end the game and calculate your score.");
		}
	}

	public class PlanetPage : Page
	{
		public override string Title	{ get { return "Gameplay"; }}

		public override void Display()
		{
			// Saves GUI.color so it can be restored at the end, because each label below is tinted
			// with the matching Planet colour and later GUI would otherwise keep the last tint.
			Color oldColor	= GUI.color;

			GUI.color = Planet.SafeColor;
			GUILayout.Label("Planets", "center");
			GUILayout.Space(10);
			GUI.color = Planet.FrozenColor;
			GUILayout.Label("Frozen when too far from the sun.");
			GUI.color = Planet.BurningColor;
			GUILayout.Label("Burn when too close.");
			GUILayout.Space(5);
			GUI.color = Planet.ResourcesColor;
			GUILayout.Label("Resources are extracted into raw materials (limited).");
			GUILayout.Space(5);
			GUI.color = Planet.MaterialsColor;
			GUILayout.Label("Materials are processed into science/industry/population.");
			GUILayout.Space(5);
			GUI.color = Planet.ScienceColor;
			GUILayout.Label("Science improves efficiency and ship reach/build speed.");
			GUILayout.Space(5);
			GUI.color = Planet.IndustryColor;
			GUILayout.Label("Industry increases resource extraction rate and ship cargo space.");
			GUILayout.Space(5);
			GUI.color = Planet.PopulationColor;
			GUILayout.Label("Population increases material processing rate, prevents science and industry decay.");

			GUI.color = oldColor;
		}
	}

	public class ShipPage : Page
	{
		public override string Title	{ get { return "Gameplay"; }}
		
		public override void Display()
		{
			// Saved and restored for the same reason as on the planet page.
			Color oldColor	= GUI.color;
			
			GUI.color = Planet.ShipColor;
			GUILayout.Label("Ships", "center");
			GUILayout.Space(10);
			GUILayout.Label("Carry Science, Population, and Materials to other planets.");
			GUILayout.Space(5);
			GUI.color = Planet.ScienceColor;
			GUILayout.Label("Raise Science at their destination if it is lower there.");
			GUILayout.Space(5);
			GUI.color = Planet.IndustryColor;
			GUILayout.Label("Do not transport Industry.");
			GUILayout.Space(5);
			GUI.color = Planet.PopulationColor;
			GUILayout.Label("Take some Population to their destination. Leave some home unless you are leaving for good.");
			GUILayout.Space(5);
			GUI.color = Planet.MaterialsColor;
			GUILayout.Label("Take some Materials to their destination. Bring enough to get Industry started.");
			GUILayout.Space(5);
			
			GUI.color = oldColor;
		}
	}

	public class AboutPage : Page
	{
		public override string Title	{ get { return "About"; }}
		
		public override void Display()
		{
			GUILayout.Label("Made by Alex Sample for Ludum Dare 30");
			GUILayout.Label("http://alexsample.example");
			GUILayout.Space(10);
			GUILayout.Label("Software used:");
			GUILayout.Label(" - Unity3D (Free version)");
			GUILayout.Label(" - Paint.net");
			GUILayout.Label(" - Audacity");
			GUILayout.Label(" - Ignite");
			GUILayout.Space(10);
			GUILayout.Label("Changelog", "center");
			GUILayout.Space(10);
			GUILayout.Label("2014-08-25: LD30 Submission (Jam)");
			GUILayout.Label("2014-08-28: 1.1: Polished, balanced, added buildings.");
			GUILayout.Label("2014-08-29: 1.2: Fixed visual bugs.");
			GUILayout.Space(10);
		}
	}

	public List<Page>	Pages;

	Vector2				_scroll;

	/// <summary>
	/// The page list is built here, and list order is the order in which pages are shown and
	/// numbered. For example, the navigation page appears as page 2, before the objective page.
	/// </summary>
	public Tutorial()
	{
		Pages = new List<Page> {
			new IntroductionPage(),
			new NavigationPage(),
			new ObjectivePage(),
			new PlanetPage(),
			new ShipPage(),
			new AboutPage()
		};
	}

	void Start()
	{
		// Shows the tutorial as soon as the component starts.
		Open();
	}

	public void Open()
	{
		audio.Play();
		CurrentPage	= 1;
		// Slows game time to nearly zero rather than to zero, so time-scaled game updates barely
		// advance while the window is open.
		Time.timeScale = 0.001f;
	}
	
	public void Close()
	{
		audio.Play();
		// Any value above Pages.Count hides the window.
		CurrentPage	= int.MaxValue;
		Time.timeScale = 1.0f;
	}

	void Update()
	{
	}

	void OnGUI()
	{
		// When hidden, this skips all drawing and the mouse-block call below.
		if (CurrentPage > Pages.Count)
			return;

		// A lower depth draws on top of GUI from scripts that have a higher depth.
		GUI.depth	= -1;

		GUI.skin	= GameCamera.GUISkin;

		// Centres the box. For example, on a 1280x720 screen with the default 400x300 size, the
		// top-left corner is at (440, 210).
		Rect rect		= new Rect(Screen.width * 0.5f - Width * 0.5f, Screen.height * 0.5f - Height * 0.5f, Width, Height);
		GUILayout.BeginArea(rect, GUI.skin.box);

		// OnGUI runs for several events each frame; this check registers the block rect only once
		// per frame, on the Layout event.
		if (Event.current.type == EventType.Layout)
			GameCamera.BlockMouseRect(rect);
		
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal("box");
		// Produces a header such as "Controls (2/6)". CurrentPage is one-based, so the list index
		// is CurrentPage-1.
		GUILayout.Label(string.Format("{0} ({1}/{2})", Pages[CurrentPage-1].Title, CurrentPage, Pages.Count), "center");
		GUILayout.EndHorizontal();
		GUILayout.Space(10);

		// The scroll position is kept between frames in _scroll; Next and Previous reset it to the
		// top.
		_scroll	=  GUILayout.BeginScrollView(_scroll);
		Pages[CurrentPage-1].Display();
		GUILayout.EndScrollView();

		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Disables Previous on the first page and Next on the last. GUI.enabled is set back to
		// true after each button so the controls that follow stay clickable.
		GUI.enabled	= CurrentPage > 1;
		if (GUILayout.Button("Previous", GUILayout.Width(140)))
			Previous();
		GUI.enabled	= true;
		GUILayout.FlexibleSpace();
		GUI.enabled	= CurrentPage < Pages.Count;
		if (GUILayout.Button("Next", GUILayout.Width(140)))
			Next();
		GUI.enabled	= true;		
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Close", GUILayout.Width(140)))
			Close();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
		GUILayout.Space(8);

		GUILayout.EndArea();
	}

	void Next()
	{
		audio.Play();
		_scroll	= Vector2.zero;
		// Clamped to the last page, so Next can never step into the hidden range.
		CurrentPage	= Mathf.Min(CurrentPage + 1, Pages.Count);
	}

	void Previous()
	{
		_scroll	= Vector2.zero;
		// Clamped at page 1, which keeps the index valid.
		CurrentPage	= Mathf.Max(CurrentPage - 1, 1);
		audio.Play();
	}
}
