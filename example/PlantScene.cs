// The plant scene, built as a Unity author would lay it out in the editor: objects, components, inspector settings,
// one shared GUISkin and blank placeholder textures and materials. The only place where scene setup lives.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the whole plant scene in code. Build installs a level-load hook and then runs Populate,
/// which calls the construction steps in a fixed order. Later steps look up objects created by
/// earlier ones by name through GameObject.Find, so renaming an object or reordering a step can
/// leave a reference null. The static Skin and materials are created in Assets and reused by every
/// later step.
/// </summary>
public static class PlantScene
{
	/// <summary>
	/// Switches that are read only while the scene is being built. Set them before calling Build,
	/// or before a level load runs Populate again.
	/// </summary>
	public class Settings
	{
		/// <summary>
		/// When true, Rules adds PlantRules and ValveLogic; when false, it adds only
		/// PlantRuleSimulation.
		/// </summary>
		public bool CompiledRules;
		/// <summary>
		/// When true, MainCamera adds a ClickUI component and sets IndustrialUI's ColliderLayer to
		/// 0.
		/// </summary>
		public bool ClickUI;
		/// <summary>
		/// Takes precedence over Touchscreen1. When true, it picks MouseMove control and
		/// IndustrialUI's view mode.
		/// </summary>
		public bool View;
		/// <summary>
		/// Only consulted when View is false.
		/// </summary>
		public bool Touchscreen1;
		/// <summary>
		/// When true, the last escape goes to the scene called Name instead of exiting the
		/// application.
		/// </summary>
		public bool GoToScene;
	}

	/// <summary>
	/// Shared by every build. Components copy these values when they are set up, so a change
	/// affects only the next Populate.
	/// </summary>
	public static Settings Options = new Settings();
	/// <summary>
	/// Used both as the new scene's name and as Escapable's target scene, so going to the scene
	/// reloads this plant.
	/// </summary>
	public const string Name = "Plant";
	/// <summary>The layer of the objects that carry an Identity: the only one IndustrialUI's popup ray sees.</summary>
	public const int PlantLayer = 8;

	/// <summary>
	/// Recreated by Assets on each Populate. Every UI component in the scene is handed this same
	/// instance.
	/// </summary>
	public static GUISkin Skin;
	public static Material Diffuse, Steel, Brick;

	/// <summary>Builds the scene from scratch (the program's start, a test, or Application.LoadLevel).</summary>
	public static void Build()
	{
		// The hook is installed before the first build so that a later Application.LoadLevel
		// rebuilds through BeginScene(level) and Populate. Each load therefore recreates all
		// assets and objects rather than reusing the previous ones.
		Host.LoadLevel = level => { Host.BeginScene(level); Populate(); Host.EndScene(); };
		Host.NewScene(Name);
		Populate();
		Host.EndScene();
	}

	/// <summary>
	/// The order is load-bearing. Assets must come first because every later step uses Skin or the
	/// materials. Plant creates "Stove Area", the stoves, valves, outlets and "Positioner", which
	/// Vision, Connections, Interactions and Responses find by name. Logic creates "Hot Blast Main"
	/// and "Alarms", which Interactions and Helpers find. Vision creates "Stove 2 Cutaway" before
	/// Connections links to it.
	/// </summary>
	static void Populate()
	{
		Assets();
		GameObject camera = MainCamera();
		Plant();
		Rules();
		Logic();
		Interactions();
		ScriptProps();
		Vision();
		Connections();
		Pipework();
		Responses();
		Helpers();
	}

	/// <summary>
	/// Creates a placeholder texture, 32 by 32 unless a size is given. The name is set so Describe
	/// and material listings show something readable.
	/// </summary>
	public static Texture2D Blank(string name, int w = 32, int h = 32) { return new Texture2D(w, h) { name = name }; }

	/// <summary>
	/// Creates a Diffuse-shader material and sets each named colour property to white. With no
	/// names given, no colour is set at all.
	/// </summary>
	static Material Mat(string name, params string[] colours)
	{
		Material m = new Material(Shader.Find("Diffuse")) { name = name };
		foreach(string c in colours) m.SetColor(c, Color.white);
		return m;
	}

	/// <summary>
	/// Runs at the start of every Populate, so each build gets fresh materials and a fresh skin.
	/// </summary>
	static void Assets()
	{
		Diffuse = Mat("Default-Diffuse");
		Steel = Mat("Steel");
		Brick = Mat("Refractory Brick");
		// GetStyle below looks a style up by name, so "BubbleButton" must stay in this list.
		string[] styles = { "ActiveButton", "BubbleButton", "IsolationPoint", "Popup", "PopupLabel", "PopupTag", "SearchResultDesc",
			"SearchResults", "TabButtonOpen", "TabButtonClose", "ViewDetail", "ViewName", "Expandable", "Contractable" };
		Skin = new GUISkin { name = "PlantSkin" };
		// Every style is created empty apart from its name.
		Skin.customStyles = styles.Select(s => new GUIStyle { name = s }).ToArray();
		// Only BubbleButton gets a setting: a fixed height of 30.
		Skin.GetStyle("BubbleButton").fixedHeight = 30;
	}

	/// <summary>
	/// Sets the world position after parenting, so position is in world space even when a parent is
	/// given. Text sets localPosition afterwards when it needs local placement.
	/// </summary>
	static GameObject Obj(string name, Vector3 position, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		if(parent != null) g.transform.parent = parent;
		g.transform.position = position;
		return g;
	}

	/// <summary>A visible, clickable box: mesh, renderer with the material, box collider.</summary>
	static GameObject Solid(string name, Vector3 position, Vector3 size, Material material, Transform parent = null)
	{
		// The shared cube mesh is one unit on each side, so size becomes the box's dimensions
		// under an unscaled parent. Under a scaled parent the world size is multiplied: a 0.3 by 2
		// by 0.3 valve stem under a valve scaled 2 ends up 0.6 by 4 by 0.6.
		GameObject g = Obj(name, position, parent);
		g.transform.localScale = size;
		g.AddComponent<MeshFilter>().sharedMesh = Cube;
		g.AddComponent<MeshRenderer>().sharedMaterial = material;
		// The collider fits the mesh bounds and makes the box hit by rays. Callers that want a
		// purely visual box destroy it afterwards.
		g.AddComponent<BoxCollider>();
		return g;
	}

	/// <summary>
	/// Cache of the built-in cube mesh. It is shared by every Solid and, because it is static, by
	/// every rebuild.
	/// </summary>
	static Mesh cube;
	static Mesh Cube
	{
		get
		{
			// Unity's == null is also true for a destroyed mesh, so in that case the mesh is
			// fetched again from a new primitive.
			if(cube == null)
			{
				// The primitive exists only to obtain its sharedMesh. The object itself is
				// destroyed, and the mesh asset it used is kept.
				GameObject p = GameObject.CreatePrimitive(PrimitiveType.Cube);
				cube = p.GetComponent<MeshFilter>().sharedMesh;
				Object.Destroy(p);
			}
			return cube;
		}
	}

	/// <summary>
	/// Adds one named variable to g; an object can carry several. Other components refer to it as
	/// "ObjectName.VariableName". The value is stored as a string, together with a display format
	/// and a minimum and maximum.
	/// </summary>
	public static SharedVariable Var(GameObject g, string name, string value, string format, float min, float max)
	{
		SharedVariable v = g.AddComponent<SharedVariable>();
		v.Name = name;
		v.Value = value;
		v.Format = format;
		v.Minimum = min;
		v.Maximum = max;
		return v;
	}

	/// <summary>
	/// Layer 8 makes the object visible to IndustrialUI's ray when that ray is masked to
	/// PlantLayer.
	/// </summary>
	static void Ident(GameObject g, string name, string description)
	{
		Identity i = g.AddComponent<Identity>();
		i.Name = name;
		i.Description = description;
		g.layer = PlantLayer;
	}

	/// <summary>
	/// Puts movement, every UI layer, display modes, search, intro, snapshots and a bob animation
	/// on the single camera object. The MainCamera tag makes it Camera.main, which Describe uses
	/// for screen positions.
	/// </summary>
	static GameObject MainCamera()
	{
		GameObject cam = Obj("Main Camera", new Vector3(0, 2, -25));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<InteractionSystem>();
		cam.AddComponent<CharacterController>().height = 4;
		cam.AddComponent<CharacterMotor>();
		CameraAndMovement move = cam.AddComponent<CameraAndMovement>();
		move.MoveOverlayTexture = Blank("MoveOverlay");
		move.AutoMouseCursor = CameraAndMovement.MouseCursorState.whenlocked;
		// Worked example: with View and Touchscreen1 both true, the mode is MouseMove. With View
		// false and Touchscreen1 true, it is Touchscreen1. With both false, it is MouseClick.
		move.Mode = Options.View ? CameraAndMovement.ControlMethod.MouseMove : Options.Touchscreen1 ? CameraAndMovement.ControlMethod.Touchscreen1 : CameraAndMovement.ControlMethod.MouseClick;
		move.Convertible = true;
		Escapable escape = cam.AddComponent<Escapable>();
		escape.OnLastEscape = Options.GoToScene ? Escapable.EscapeOptions.gotoscene : Escapable.EscapeOptions.exitapplication;
		escape.SceneName = Name;
		ScriptSystemUI ssui = cam.AddComponent<ScriptSystemUI>();
		ssui.Skin = Skin;
		ssui.Black = Blank("Black");
		ssui.NextImage = Blank("Next");
		DisplayModeBase dmb = cam.AddComponent<DisplayModeBase>();
		dmb.Skin = Skin;
		dmb.Black = Blank("Black");
		dmb.FlareTexture = Blank("Flare");
		dmb.PointerTexture = Blank("Pointer");
		dmb.OtherMaterial = Mat("Other", "_Color");
		dmb.DefaultVariableMaterial = Mat("Variable", "_Color", "_Level");
		// Each mode's Name matches a variable name used on plant objects ("Temperature", "Flow
		// Rate", "Valve State", "Alarms", "Contents"). The hotkeys F5 to F9 match the intro's
		// control list, except Alarms, which the intro does not list.
		dmb.DisplayModes = new[]
		{
			new DisplayModeInfo { Name = "Temperature", Title = "Thermal View", Hotkey = KeyCode.F5, Overlay = DisplayModeInfo.OverlayMode.scale, ScaleImage = Blank("Thermal Scale"), Logo = Blank("Thermal Logo", 64, 16) },
			new DisplayModeInfo { Name = "Flow Rate", Title = "Flow View", Hotkey = KeyCode.F6, Slide = DisplayModeInfo.TextureSlide.xaxis },
			new DisplayModeInfo { Name = "Valve State", Title = "Valve View", Hotkey = KeyCode.F7 },
			new DisplayModeInfo { Name = "Alarms", Title = "Alarm View", Hotkey = KeyCode.F8 },
			new DisplayModeInfo { Name = "Contents", Title = "Pipework View", Hotkey = KeyCode.F9 },
		};
		cam.AddComponent<IndicatorVis>().Visible = true;
		cam.AddComponent<GlowEffect>();
		cam.AddComponent<DisplayModeSwitch>();
		// ClickUI gets the default raycast layers, so it sees more than PlantLayer. IndustrialUI's
		// mask is then set to 0.
		if(Options.ClickUI)
		{
			ClickUI click = cam.AddComponent<ClickUI>();
			click.ColliderLayer = Physics.DefaultRaycastLayers;
			click.Black = Blank("Black");
			click.Skin = Skin;
			click.HighResSkin = Skin;
			click.Distance = 40;
		}
		IndustrialUI ui = cam.AddComponent<IndustrialUI>();
		ui.Mode = Options.View ? IndustrialUI.UsageMode.view : IndustrialUI.UsageMode.click;
		// 1 << 8 is 256, a mask that admits only PlantLayer. A mask of 0 admits no layer.
		ui.ColliderLayer = Options.ClickUI ? 0 : 1 << PlantLayer;
		ui.Black = Blank("Black");
		ui.Crosshair = Blank("Crosshair");
		ui.ActiveCrosshair = Blank("ActiveCrosshair");
		ui.Pointer = Blank("Pointer");
		ui.Skin = Skin;
		ui.HighResSkin = Skin;
		ui.Distance = 40;
		SideSlideMenu menu = cam.AddComponent<SideSlideMenu>();
		menu.Skin = Skin;
		menu.Tab = Blank("Tab", 40, 40);
		menu.NavMaterial = Mat("Navigation", "_Color");
		menu.BlankTex = Blank("Blank");
		cam.AddComponent<SearchIndex>();
		IntroDisplay intro = cam.AddComponent<IntroDisplay>();
		intro.Skin = Skin;
		intro.ControlLogo = Blank("Controls");
		// Each row is a name and a key. The rows feed both the labels and the placeholder image
		// names.
		string[,] controls = { { "Introduction", "I" }, { "Indicators", "RightShift" }, { "Pipework View", "F9" }, { "Thermal View", "F5" },
			{ "Flow View", "F6" }, { "Valve View", "F7" }, { "Fly", "LeftControl" } };
		// GetLength(0) is the row count, 7 here, so one ControlInfo is built per row.
		intro.Controls = Enumerable.Range(0, controls.GetLength(0))
			.Select(i => new ControlInfo { Name = controls[i, 0], Key = controls[i, 1], Image = Blank(controls[i, 0]) }).ToArray();
		cam.AddComponent<GUISystem>().Skin = Skin;
		LenticularSnapshot snap = cam.AddComponent<LenticularSnapshot>();
		// The snapshot folder sits under the system temp path and is given a trailing "/".
		snap.Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "plant-snapshots") + "/";
		snap.Shots = 4;
		Animation anim = cam.AddComponent<Animation>();
		anim.Clips = new[] { new AnimationClip { name = "Camera Bob", length = 1 } };
		return cam;
	}

	/// <summary>
	/// X positions of stoves 1 to 3, indexed by stove number minus one. Vision and Responses reuse
	/// them so indicators and stems line up with their stove.
	/// </summary>
	static readonly float[] StoveX = { -20, 0, 20 };

	/// <summary>
	/// Set in Plant and used again in Vision for stove 3's dome, so Plant must run first.
	/// </summary>
	public static Material Thermal;

	/// <summary>
	/// An empty object at the origin carrying a DisplayRegion. Objects parented to it keep their
	/// world positions, because the region sits at the origin unscaled.
	/// </summary>
	static Transform Region(string name, string regionName)
	{
		GameObject g = Obj(name, Vector3.zero);
		g.AddComponent<DisplayRegion>().Name = regionName;
		return g.transform;
	}

	/// <summary>
	/// Also tags the object "Visualisation". Mat stays null unless a material is passed.
	/// </summary>
	public static DisplayMode Mode(GameObject g, string name, DisplayMode.Visibility visible, Material mat = null)
	{
		g.tag = "Visualisation";
		DisplayMode m = g.AddComponent<DisplayMode>();
		m.Name = name;
		m.Visible = visible;
		m.Mat = mat;
		return m;
	}

	/// <summary>
	/// Lays out a floor, three stoves each with a hot blast valve and outlet, the cold blast main
	/// and the positioner. Only stove 1 starts on blast: its valve is "1" and its outlet flow is
	/// "80". Stoves 2 and 3 start closed with zero flow.
	/// </summary>
	static void Plant()
	{
		GameObject floor = Solid("Floor", new Vector3(0, -0.05f, 0), new Vector3(200, 0.1f, 200), Diffuse);
		Thermal = Mat("Thermal", "_Color", "_Level");
		Transform stoves = Region("Stove Area", "Stoves");
		Transform coldArea = Region("Cold Blast Area", "Cold Blast");
		string[] temps = { "1500", "1800", "2000" };
		// temps and StoveX are both indexed by i, so both must keep exactly three entries.
		for(int i = 0; i < 3; i++)
		{
			// n is 1-based and goes into every object name. Strings such as "Stove 2 Hot Blast
			// Valve.Valve State" elsewhere depend on these exact names.
			int n = i + 1;
			float x = StoveX[i];
			GameObject stove = Solid("Stove " + n, new Vector3(x, 15, 25), new Vector3(8, 30, 8), Brick, stoves);
			stove.tag = "Visualisation";
			Var(stove, "Temperature", temps[i], "{0} Deg C", 800, 2000);
			Var(stove, "Alarms", "0", "|0=Normal|1=Alarm", 0, 1);
			Mode(stove, "Temperature", DisplayMode.Visibility.always, Thermal);
			Ident(stove, "Stove " + n, "Hot blast stove " + n + ": heats the cold blast on its way to the furnace");
			GameObject valve = Solid("Stove " + n + " Hot Blast Valve", new Vector3(x, 3, 15), new Vector3(2, 2, 2), Steel, stoves);
			valve.tag = "Visualisation";
			Var(valve, "Valve State", i == 0 ? "1" : "0", "|0=Closed|1=Open", 0, 1);
			Ident(valve, "Stove " + n + " Hot Blast Valve", "Lets the hot blast of stove " + n + " into the hot blast main");
			GameObject outlet = Solid("Stove " + n + " Hot Blast Outlet", new Vector3(x, 6, 10), new Vector3(1.5f, 1.5f, 4), Steel, stoves);
			outlet.tag = "Visualisation";
			Var(outlet, "Flow Rate", i == 0 ? "80" : "0", "{0} m3/h", 0, 100);
			// Every outlet starts at 1500 regardless of its stove's temperature.
			Var(outlet, "Temperature", "1500", "{0} Deg C", 800, 2000);
			Var(outlet, "Contents", "2", "|0=Empty|1=Cold Air|2=Hot Blast", 0, 2);
			Ident(outlet, "Stove " + n + " Hot Blast Outlet", "Hot blast leaving stove " + n);
		}
		GameObject cold = Solid("Cold Blast", new Vector3(0, 3, 35), new Vector3(50, 1.5f, 1.5f), Steel, coldArea);
		cold.tag = "Visualisation";
		Var(cold, "Flow Rate", "40", "{0} m3/h", 0, 200);
		Var(cold, "Contents", "1", "|0=Empty|1=Cold Air|2=Hot Blast", 0, 2);
		Ident(cold, "Cold Blast", "Cold blast main from the blowers to the stoves and the mixer");
		GameObject positioner = Solid("Positioner", new Vector3(30, 2, 5), new Vector3(2, 4, 2), Steel, coldArea);
		positioner.tag = "Visualisation";
		Var(positioner, "Cold Air Mix", "20", "{0} %", 0, 100);
		Var(positioner, "Cold Blast Flow Rate", "40", "{0} m3/h", 0, 200);
		Ident(positioner, "Positioner", "Cold air mixing valve positioner: trims the hot blast temperature");
	}

	/// <summary>What the vision modes show: cutaway, stairs, a flow arrow, a heat-mapped dome, the indicators.</summary>
	static void Vision()
	{
		// Relies on the region object created by Plant.
		Transform stoves = GameObject.Find("Stove Area").transform;
		// The cutaway appears only in alternate views and the stairs only in normal view. The name
		// "*" is passed instead of a display mode name.
		Mode(Solid("Stove 2 Cutaway", new Vector3(0, 15, 20.9f), new Vector3(7, 28, 0.2f), Brick, stoves), "*", DisplayMode.Visibility.alternateonly);
		Mode(Solid("Stairs", new Vector3(-26, 5, 20), new Vector3(2, 10, 4), Steel, stoves), "*", DisplayMode.Visibility.normalonly);
		GameObject arrow = Solid("Hot Blast Flow Arrow", new Vector3(0, 10, 5), new Vector3(40, 0.5f, 0.5f), Mat("Flow Arrow", "_Color"));
		// Without its collider the arrow is not hit by UI rays. The same pattern is used for
		// indicators, the shadow and the marker.
		Object.Destroy(arrow.GetComponent<BoxCollider>());
		// The slide component is created here and registered as the mode's active behaviour.
		Mode(arrow, "Flow Rate", DisplayMode.Visibility.alternateonly).ActiveBehaviours = new MonoBehaviour[] { arrow.AddComponent<XTextureSlide>() };

		GameObject dome = Solid("Stove 3 Dome", new Vector3(20, 31, 25), new Vector3(8, 2, 8), Brick, stoves);
		Mode(dome, "Temperature", DisplayMode.Visibility.always, Thermal);
		HeatMap map = dome.AddComponent<HeatMap>();
		map.AverageAmbient = true;
		// Two layers with opposite weight ramps: 1400 toward one side of the texture and 1900
		// toward the other.
		map.Points = new[] { Layer("Burner Side", 1400, false), Layer("Far Side", 1900, true) };

		Material indicator = Mat("Indicator", "_MainColor");
		for(int n = 1; n <= 3; n++)
		{
			// One small indicator per stove at its StoveX, in front of the valve.
			GameObject g = Solid("Stove " + n + " Flow Indicator", new Vector3(StoveX[n - 1], 8, 10), new Vector3(0.5f, 1, 0.5f), indicator);
			Object.Destroy(g.GetComponent<BoxCollider>());
			g.tag = "Indicator";
		}
	}

	/// <summary>
	/// Adds one ConnectedTo and resolves its target by name when it is called. A target created
	/// later than this call would be null.
	/// </summary>
	static ConnectedTo Link(GameObject from, string name, ConnectedTo.ConnectionType type, string to, Material active)
	{
		ConnectedTo c = from.AddComponent<ConnectedTo>();
		c.Name = name;
		c.CType = type;
		c.To = GameObject.Find(to);
		c.ActiveMaterial = active;
		return c;
	}

	/// <summary>Stove 2's connections: its feeds and isolation points, shown, labelled and found by route.</summary>
	static void Connections()
	{
		// Everything here hangs off stove 2, found by the name Plant gave it.
		GameObject stove = GameObject.Find("Stove 2");
		GameObject coldValve = Solid("Stove 2 Cold Blast Valve", new Vector3(0, 3, 31), new Vector3(1.5f, 1.5f, 1.5f), Steel, GameObject.Find("Stove Area").transform);
		Var(coldValve, "Valve State", "1", "|0=Closed|1=Open", 0, 1);
		Ident(coldValve, "Stove 2 Cold Blast Valve", "Isolates stove 2 from the cold blast main");
		// This valve gets a Switch with no clip, unlike the hot blast valves in Interactions.
		coldValve.AddComponent<Switch>().VariableName = "Valve State";
		Material highlight = Mat("Connection", "_Color");
		// The cutaway link is a component link with no highlight material. The feeds and isolation
		// points all share one highlight material.
		Link(stove, "Cutaway", ConnectedTo.ConnectionType.component, "Stove 2 Cutaway", null);
		Link(stove, "Hot Blast Outlet", ConnectedTo.ConnectionType.feed, "Stove 2 Hot Blast Outlet", highlight);
		Link(stove, "Cold Blast Main", ConnectedTo.ConnectionType.feed, "Cold Blast", highlight);
		Link(stove, "Hot Blast Valve", ConnectedTo.ConnectionType.isolationpoint, "Stove 2 Hot Blast Valve", highlight);
		Link(stove, "Cold Blast Valve", ConnectedTo.ConnectionType.isolationpoint, "Stove 2 Cold Blast Valve", highlight);
		// Three interactions are offered on the stove, each with ConditionType all and no
		// conditions.
		ShowConnected show = Offer<ShowConnected>(stove, "Show Connections", Interaction.ConditionType.all);
		show.OtherObjectMaterial = Mat("Faded", "_Color");
		show.Skin = Skin;
		show.DetailPointer = Blank("Detail Pointer");
		Offer<FindConnected>(stove, "Show Isolation Points", Interaction.ConditionType.all).Skin = Skin;
		FindObjectViaNav find = Offer<FindObjectViaNav>(stove, "Find...", Interaction.ConditionType.all);
		find.Indicator = Mat("Route", "_Color", "_MainColor");
		find.Black = Blank("Black");
		find.Skin = Skin;
	}

	/// <summary>The placeholder for the missing pipe-section model: an open tube along y from 0 to 1, seams at both ends.</summary>
	public static Mesh Section(int sides, float radius)
	{
		// Builds two rings of sides vertices, at y 0 and y 1. Vertex ring*sides+i sits at angle
		// 2πi/sides. For sides 8 this gives 16 vertices.
		List<Vector3> v = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> t = new List<int>();
		for(int ring = 0; ring < 2; ring++)
			for(int i = 0; i < sides; i++)
			{
				float a = Mathf.PI * 2 * i / sides;
				v.Add(new Vector3(radius * Mathf.Cos(a), ring, radius * Mathf.Sin(a)));
				uv.Add(new Vector2((float)i / sides, ring));
			}
		for(int i = 0; i < sides; i++)
		{
			int j = (i + 1) % sides;
			// Two triangles per side join ring 0 to ring 1. For sides 8 and i 7, j wraps to 0,
			// giving triangles 7,15,0 and 0,15,8 that close the tube. The result has 48 indices,
			// or 16 triangles, and no end caps.
			t.AddRange(new[] { i, sides + i, j, j, sides + i, sides + j });
		}
		Mesh m = new Mesh { name = "Pipe Section" };
		m.vertices = v.ToArray();
		m.uv = uv.ToArray();
		m.triangles = t.ToArray();
		// Normals are the vertex position with y dropped and then normalised, so they point
		// straight out from the tube's axis.
		m.normals = v.Select(p => new Vector3(p.x, 0, p.z).normalized).ToArray();
		return m;
	}

	/// <summary>Generated pipework: the cross-over main, which rises in front of stove 1 and runs to the hot blast main, a spline pipe, a replicated and a spline-replicated line.</summary>
	static void Pipework()
	{
		Material pipe = Mat("Pipe", "_Color");
		// The pipeline's root is placed in front of stove 1 and turned 180 degrees about y.
		GameObject crossover = Obj("Crossover Main", new Vector3(-20, 0, 20));
		crossover.transform.rotation = Quaternion.Euler(0, 180, 0);
		DynamicPipeline line = crossover.AddComponent<DynamicPipeline>();
		line.Radius = 0.75f;
		line.Pieces = 8;
		line.CornerPieces = 4;
		line.ChosenMaterial = pipe;
		line.PipePoints = new[]
		{
			new PipePointInfo { size = 8 },
			new PipePointInfo { size = 2, segmentstyle = PipePointInfo.Style.ninety },
			new PipePointInfo { size = 16 },
		};

		GameObject bypass = Obj("Bypass Pipe", Vector3.zero);
		DynamicPipeline2 spline = bypass.AddComponent<DynamicPipeline2>();
		spline.Radius = 0.5f;
		spline.ChosenMaterial = pipe;
		Vector3[] at = { new Vector3(25, 1, 0), new Vector3(28, 4, 10), new Vector3(25, 6, 20) };
		// Creates one child object per route point, named "Bypass Point 1" to "Bypass Point 3".
		// Each point gets a back-reference to the pipeline that owns it.
		spline.PipePoints = at.Select((p, i) =>
		{
			DynamicPipeworkPoint point = Obj("Bypass Point " + (i + 1), p, bypass.transform).AddComponent<DynamicPipeworkPoint>();
			point.Parent = spline;
			return point;
		}).ToArray();

		// Eight sides, radius 0.4. The same mesh instance is handed to both replication
		// components.
		Mesh section = Section(8, 0.4f);
		GameObject gas = Obj("Gas Main", new Vector3(-30, 0.5f, -5));
		DynamicReplication rep = gas.AddComponent<DynamicReplication>();
		rep.MeshToReplicate = section;
		rep.RepPoint = new[] { new ReplicationPoint { size = 5 }, new ReplicationPoint { size = 3, segmentstyle = ReplicationPoint.Style.ninety } };
		// Each replicated line gets its own MeshRenderer with the pipe material.
		gas.AddComponent<MeshRenderer>().sharedMaterial = pipe;

		GameObject air = Obj("Combustion Air Main", Vector3.zero);
		DynamicSplineReplication srep = air.AddComponent<DynamicSplineReplication>();
		srep.MeshToReplicate = section;
		Vector3[] route = { new Vector3(-35, 1, 30), new Vector3(-35, 1, 40), new Vector3(-25, 1, 45) };
		srep.RepPoint = route.Select((p, i) =>
		{
			DynamicReplicationPoint point = Obj("Air Point " + (i + 1), p, air.transform).AddComponent<DynamicReplicationPoint>();
			point.Parent = srep;
			return point;
		}).ToArray();
		air.AddComponent<MeshRenderer>().sharedMaterial = pipe;
	}

	/// <summary>
	/// Parents first and then sets localPosition, so local is relative to parent. With a null
	/// parent it equals the world position.
	/// </summary>
	static GameObject Text(string name, Vector3 local, Transform parent, string text)
	{
		GameObject g = Obj(name, Vector3.zero, parent);
		g.transform.localPosition = local;
		g.AddComponent<TextMesh>().text = text;
		return g;
	}

	/// <summary>What follows the plant: a valve stem, the positioner arm, the burner fan's sounds, the gauge board over stove 1.</summary>
	static void Responses()
	{
		// One stem per hot blast valve, parented to that valve. It animates when the valve's
		// "Valve State" reads "1".
		for(int n = 1; n <= 3; n++)
		{
			GameObject stem = Solid("Stove " + n + " Valve Stem", new Vector3(StoveX[n - 1], 5, 15), new Vector3(0.3f, 2, 0.3f), Steel, GameObject.Find("Stove " + n + " Hot Blast Valve").transform);
			AnimateResponse open = stem.AddComponent<AnimateResponse>();
			// Clip gives the stem an Animation holding only this clip.
			open.Anim = Clip(stem, "Stem Travel", 1);
			open.VarName = "Stove " + n + " Hot Blast Valve.Valve State";
			open.VarValue = "1";
		}
		GameObject arm = Solid("Positioner Arm", new Vector3(30, 4.5f, 5), new Vector3(0.3f, 1, 2), Steel, GameObject.Find("Positioner").transform);
		AnalogAnimateResponse follow = arm.AddComponent<AnalogAnimateResponse>();
		follow.Anim = Clip(arm, "Arm Swing", 2);
		follow.VarName = "Positioner.Cold Air Mix";

		// The fan's sounds follow stove 2's hot blast valve and are on while it reads "0", which
		// means closed.
		GameObject fan = Solid("Stove 2 Burner Fan", new Vector3(5, 1.5f, 20), new Vector3(2, 3, 2), Steel, GameObject.Find("Stove Area").transform);
		Ident(fan, "Stove 2 Burner Fan", "Combustion air fan of stove 2's burner: runs while the stove is on gas");
		AudioActiveWhen sound = fan.AddComponent<AudioActiveWhen>();
		sound.PropertyName = "Stove 2 Hot Blast Valve.Valve State";
		sound.OnValue = "0";
		// The three clips are loaded from Resources by path.
		sound.StartupSound = Resources.Load<AudioClip>("Sounds/fan-start");
		sound.RunningSound = Resources.Load<AudioClip>("Sounds/fan-run");
		sound.ShutdownSound = Resources.Load<AudioClip>("Sounds/fan-stop");

		GameObject fan3 = Solid("Stove 3 Burner Fan", new Vector3(25, 1.5f, 20), new Vector3(2, 3, 2), Steel, GameObject.Find("Stove Area").transform);
		Ident(fan3, "Stove 3 Burner Fan", "Combustion air fan of stove 3's burner: runs while the stove is on gas");
		Clip(fan3, "Fan Spin Up", 2);
		Clip(fan3, "Fan Run Down", 2);
		AudioActiveWhen spin = fan3.AddComponent<AudioActiveWhen>();
		spin.PropertyName = "Stove 3 Hot Blast Valve.Valve State";
		spin.OnValue = "0";
		// Reuses stove 2's running sound. Start and stop are given as animations on two new child
		// objects instead of sounds.
		spin.RunningSound = sound.RunningSound;
		spin.StartupAnim = Obj("Fan Spin Up", fan3.transform.position, fan3.transform).AddComponent<Animation>();
		spin.ShutdownAnim = Obj("Fan Run Down", fan3.transform.position, fan3.transform).AddComponent<Animation>();

		// The gauge reads stove 1's "Temperature" into two empty text meshes and a bar.
		GameObject board = Obj("Stove 1 Gauge Board", new Vector3(-20, 12, 20));
		board.AddComponent<FaceCamera>();
		VariableIndicator gauge = board.AddComponent<VariableIndicator>();
		gauge.Source = GameObject.Find("Stove 1");
		gauge.Name = "Temperature";
		gauge.Title = Text("Gauge Title", new Vector3(0, 1, 0), board.transform, "").GetComponent<TextMesh>();
		gauge.Value = Text("Gauge Value", Vector3.zero, board.transform, "").GetComponent<TextMesh>();
		// The bar is placed in world space at x -18, 2 units beside the board at x -20.
		gauge.Bar = Solid("Gauge Bar", new Vector3(-18, 12, 20), new Vector3(0.2f, 2, 0.2f), Mat("Gauge", "_Color"), board.transform);
	}

	/// <summary>Scene helpers: shadows, flow arrows, mobile variants, the inspection torch, the alarm overlay.</summary>
	static void Helpers()
	{
		// The floor is 0.1 thick and centred at y -0.05, so its top is at y 0 and the shadow sits
		// 0.02 above it.
		GameObject shadow = Solid("Stove 1 Shadow", new Vector3(-20, 0.02f, 25), new Vector3(10, 0.01f, 10), Mat("Shadow", "_Color"));
		Object.Destroy(shadow.GetComponent<BoxCollider>());
		shadow.AddComponent<ShadowPlane>();
		GameObject arrow = Solid("Cold Blast Flow Arrow", new Vector3(0, 4.5f, 35), new Vector3(40, 0.3f, 0.3f), Mat("Cold Arrow", "_Color"));
		Object.Destroy(arrow.GetComponent<BoxCollider>());
		arrow.AddComponent<YTextureSlide>().Speed = 0.5f;

		// The mobile material is the swap target for the desktop glass.
		Material glass = Mat("Glass", "_Color"), glassMobile = Mat("Glass Mobile", "_Color");
		GameObject room = Solid("Control Room", new Vector3(-40, 2, -10), new Vector3(6, 4, 6), glass);
		Ident(room, "Control Room", "Where the stove operators work");
		room.AddComponent<MobileMaterial>().Swap = new[] { new SwapMat { Desktop = glass, Mobile = glassMobile } };
		GameObject hints = Text("Touch Hints", new Vector3(-40, 5, -13), null, "Drag to look, tap to use");
		hints.AddComponent<FaceCamera>();
		// The behaviour to disable is named by the string "Face Camera".
		hints.AddComponent<DisableForMobile>().Behaviours = new[] { "Face Camera" };
		// The keyboard hint and the touch pad hint are each restricted by their own mobile
		// component.
		Text("Keyboard Help", new Vector3(-40, 6, -13), null, "W A S D to walk, Tab for the menu").AddComponent<NotOnMobile>();
		Text("Touch Pad Help", new Vector3(-40, 7, -13), null, "Use the pad to walk").AddComponent<OnlyOnMobile>();

		GameObject lamp = Obj("Inspection Lamp", new Vector3(-20, 3, 12));
		// The lamp starts switched off; TorchHit is given it as its target.
		lamp.AddComponent<Light>().enabled = false;
		GameObject zone = Obj("Inspection Torch Zone", new Vector3(-20, 2, 10));
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// A trigger box 6 by 4 by 6 centred on (-20, 2, 10), spanning x -23 to -17, y 0 to 4 and z
		// 7 to 13.
		box.size = new Vector3(6, 4, 6);
		zone.AddComponent<TorchHit>().TargetLight = lamp;

		// Needs the "Alarms" object made in Logic. Each stove is resolved by name at this point.
		GameObject.Find("Alarms").AddComponent<OverlayAlarmDetail>().Objects = new[] { "Stove 1", "Stove 2", "Stove 3" }.Select(GameObject.Find).ToArray();
	}

	/// <summary>A heat map layer whose weight runs across the texture (u from 0 to 1, or back).</summary>
	static HeatMapLayer Layer(string name, float value, bool reversed)
	{
		// An 8 by 1 greyscale ramp whose weight is x/7. Pixel 0 is 1 and pixel 7 is 0, or the
		// reverse when reversed is set. At x 3 the weight is about 0.57, or 0.43 when reversed.
		Texture2D tex = Blank(name + " Map", 8, 1);
		for(int x = 0; x < 8; x++)
		{
			float w = reversed ? x / 7f : 1 - x / 7f;
			tex.SetPixel(x, 0, new Color(w, w, w));
		}
		return new HeatMapLayer { Name = name, Tex = tex, Value = value };
	}

	static void Rules()
	{
		GameObject rules = Obj("Plant Rules", Vector3.zero);
		// Exactly one rule set is built, chosen by Options.
		if(Options.CompiledRules)
		{
			rules.AddComponent<PlantRules>();
			rules.AddComponent<ValveLogic>();
		}
		else rules.AddComponent<PlantRuleSimulation>();
	}

	/// <summary>
	/// Reads the strings as variable/value pairs. Length/2 rounds down, so five strings give two
	/// conditions and no strings give an empty array.
	/// </summary>
	static BasicCondition[] When(params string[] pairs)
	{
		return Enumerable.Range(0, pairs.Length / 2).Select(i => new BasicCondition { Variable = pairs[2 * i], Value = pairs[2 * i + 1] }).ToArray();
	}

	/// <summary>
	/// Same pairing as When, but builds InteractionLinks. Offer passes its trailing strings here.
	/// </summary>
	public static InteractionLink[] If(params string[] pairs)
	{
		return Enumerable.Range(0, pairs.Length / 2).Select(i => new InteractionLink { Variable = pairs[2 * i], Value = pairs[2 * i + 1] }).ToArray();
	}

	/// <summary>
	/// Adds one BasicLogic that writes "Yes" or "No" into the variable name it is given.
	/// </summary>
	static BasicLogic Board(GameObject g, string name, BasicLogic.Expression comparison, string[] conditions)
	{
		BasicLogic logic = g.AddComponent<BasicLogic>();
		logic.VariableName = name;
		logic.Comparison = comparison;
		logic.ValueIfTrue = "Yes";
		logic.ValueIfFalse = "No";
		logic.Conditions = When(conditions);
		return logic;
	}

	/// <summary>The plant's derived values: the blast status board, the alarm latch, the hot blast main and the gauges.</summary>
	static void Logic()
	{
		GameObject status = Obj("Blast Status", new Vector3(-30, 2, 0));
		// The starting values match the initial valves 1, 0, 0. The or of the three is Yes, the
		// xor is Yes, the and is No and the nor is No. All Stoves Heating, which needs all three
		// closed, is No.
		Var(status, "Any Stove On Blast", "Yes", "", 0, 1);
		Var(status, "Stoves Cycling", "Yes", "", 0, 1);
		Var(status, "All Stoves Heating", "No", "", 0, 1);
		Var(status, "All Stoves On Blast", "No", "", 0, 1);
		Var(status, "No Stove On Blast", "No", "", 0, 1);
		Var(status, "Stove 3 Has Been On Blast", "No", "", 0, 1);
		// Three variable/value pairs, one per hot blast valve, each testing for open ("1").
		string[] valves = { "Stove 1 Hot Blast Valve.Valve State", "1", "Stove 2 Hot Blast Valve.Valve State", "1", "Stove 3 Hot Blast Valve.Valve State", "1" };
		Board(status, "Any Stove On Blast", BasicLogic.Expression.or, valves);
		Board(status, "Stoves Cycling", BasicLogic.Expression.xor, valves);
		Board(status, "All Stoves On Blast", BasicLogic.Expression.and, valves);
		Board(status, "No Stove On Blast", BasicLogic.Expression.nor, valves);
		// Tests stove 3's valve alone. This is the only board with SetIfFalse turned off.
		Board(status, "Stove 3 Has Been On Blast", BasicLogic.Expression.and, new[] { "Stove 3 Hot Blast Valve.Valve State", "1" }).SetIfFalse = false;
		CalculatedSharedProperty heating = status.AddComponent<CalculatedSharedProperty>();
		heating.VariableName = "All Stoves Heating";
		heating.ValueIfTrue = "Yes";
		heating.ValueIfFalse = "No";
		// True only when all three valves read "0".
		heating.Conditions = When("Stove 1 Hot Blast Valve.Valve State", "0", "Stove 2 Hot Blast Valve.Valve State", "0", "Stove 3 Hot Blast Valve.Valve State", "0");

		GameObject alarms = Obj("Alarms", new Vector3(-30, 2, 5));
		Var(alarms, "Stove 1 Off Blast", "0", "|0=Normal|1=Alarm", 0, 1);
		SharedVariable blastLost = Var(alarms, "Blast Lost", "0", "|0=Normal|1=Alarm", 0, 1);
		// Watches stove 1's valve: a "0" sets the alarm to "1", and a "1" resets it to "0".
		SetResetResponse latch = alarms.AddComponent<SetResetResponse>();
		latch.VariableName = "Alarms.Stove 1 Off Blast";
		latch.SetValue = "1";
		latch.ResetValue = "0";
		latch.OnSetVariable = "Stove 1 Hot Blast Valve.Valve State";
		latch.OnSetValue = "0";
		latch.OnResetVariable = "Stove 1 Hot Blast Valve.Valve State";
		latch.OnResetValue = "1";

		GameObject main = Solid("Hot Blast Main", new Vector3(0, 8, 5), new Vector3(50, 2, 2), Steel);
		Ident(main, "Hot Blast Main", "Carries the hot blast from the stoves to the furnace bustle pipe");
		SharedVariable mainTemp = Var(main, "Temperature", "1500", "{0} Deg C", 800, 2000);
		SharedVariable mainFlow = Var(main, "Flow Rate", "80", "{0} m3/h", 0, 100);
		// Once set, it writes 0 every frame; the copy from the stove on blast, updating after it,
		// writes over it.
		ConditionalVariableValue noFlow = main.AddComponent<ConditionalVariableValue>();
		noFlow.Variable = mainFlow;
		noFlow.Value = 0;
		noFlow.Conditions = If("Blast Status.No Stove On Blast", "Yes");
		// Adds six copy components, temperature then flow for each stove in turn. Each copies that
		// stove's outlet variable of the same name into the main while that stove's valve reads
		// "1".
		for(int i = 1; i <= 3; i++)
			foreach(SharedVariable v in new[] { mainTemp, mainFlow })
			{
				ConditionalVariableCopy copy = main.AddComponent<ConditionalVariableCopy>();
				copy.Variable = v;
				copy.Source = GameObject.Find("Stove " + i + " Hot Blast Outlet");
				copy.SourceVariable = v.Name;
				copy.Conditions = If("Stove " + i + " Hot Blast Valve.Valve State", "1");
			}
		ConditionalVariableValue lost = alarms.AddComponent<ConditionalVariableValue>();
		lost.Variable = blastLost;
		lost.Value = 1;
		// Raises Blast Lost while All Stoves Heating is "Yes".
		lost.Conditions = If("Blast Status.All Stoves Heating", "Yes");

		GameObject gauge = Obj("Cold Blast Gauge", new Vector3(-10, 4, 0));
		SimulatedFlowVariable coldGauge = gauge.AddComponent<SimulatedFlowVariable>();
		// The gauge's source objects are resolved by name, so Plant must have run.
		coldGauge.From = GameObject.Find("Cold Blast");
		coldGauge.Name = "Flow Rate";
		GameObject mixGauge = Obj("Positioner Gauge", new Vector3(30, 4, 5));
		Var(mixGauge, "Cold Air Mix", "20", "{0} %", 0, 100);
		SimulatedVariableFlow mixFlow = mixGauge.AddComponent<SimulatedVariableFlow>();
		mixFlow.From = GameObject.Find("Positioner");
		mixFlow.Name = "Cold Air Mix";
		GameObject panel = Obj("Stove 1 Panel", new Vector3(-20, 2, 12));
		panel.AddComponent<SimulatedVariableFlowAll>().From = GameObject.Find("Stove 1");
	}

	public static AnimationClip Clip(GameObject g, string name, float length)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		// Reuses the object's Animation if it has one. Either way, its clip list is replaced by
		// this single clip, so a second call on the same object discards the first clip.
		Animation a = g.GetComponent<Animation>() ?? g.AddComponent<Animation>();
		a.Clips = new[] { clip };
		return clip;
	}

	static T Offer<T>(GameObject g, string name, Interaction.ConditionType action, params string[] conditions) where T : Interaction
	{
		// Creates the interaction, names it and turns the trailing strings into conditions. With
		// no strings it has no conditions.
		T i = g.AddComponent<T>();
		i.Name = name;
		i.Action = action;
		i.Conditions = If(conditions);
		return i;
	}

	/// <summary>What the user can do to plant objects: valve switches, the guard rail, the bleeder, the positioner's tools, the main's purge.</summary>
	static void Interactions()
	{
		// Makes each hot blast valve switchable through its "Valve State" variable, with a stroke
		// clip.
		for(int n = 1; n <= 3; n++)
		{
			GameObject valve = GameObject.Find("Stove " + n + " Hot Blast Valve");
			Switch sw = valve.AddComponent<Switch>();
			sw.VariableName = "Valve State";
			sw.Anim = Clip(valve, "Valve Stroke", 1);
		}

		GameObject platform = Solid("Maintenance Platform", new Vector3(-26, 1, 25), new Vector3(4, 0.5f, 8), Steel);
		Ident(platform, "Maintenance Platform", "Access platform beside stove 1");
		Var(platform, "Guard Rail", "0", "|0=Stowed|1=Raised", 0, 1);
		GameObject rail = Solid("Guard Rail", new Vector3(-26, 2, 25), new Vector3(0.2f, 1.5f, 8), Steel);
		Clip(rail, "Rail Rise", 1);
		// The rail starts inactive. The platform's Appear interaction uses the clip Clip just put
		// on it and tracks "Guard Rail".
		rail.SetActive(false);
		Appear appear = Offer<Appear>(platform, "", Interaction.ConditionType.all);
		appear.Target = rail;
		appear.Anim = rail.animation.clip;
		appear.VariableName = "Guard Rail";
		appear.AppearText = "Raise Guard Rail";
		appear.DisappearText = "Stow Guard Rail";

		GameObject bleeder = Solid("Cold Blast Bleeder", new Vector3(-15, 5, 0), new Vector3(1, 2, 1), Steel);
		Ident(bleeder, "Cold Blast Bleeder", "Vents cold blast to atmosphere");
		// The position is held as the words "Closed" and "Open".
		Var(bleeder, "Position", "Closed", "", 0, 1);
		AnimationClip stroke = Clip(bleeder, "Bleeder Stroke", 2);
		// The two conditions are opposite, so at any one time only one of the two bleeder actions
		// matches its condition.
		AnimateAndSet open = Offer<AnimateAndSet>(bleeder, "Open Bleeder", Interaction.ConditionType.all, "Position", "Closed");
		open.Anim = stroke;
		open.VariableName = "Position";
		open.VariableValue = "Open";
		AnimateAndSet close = Offer<AnimateAndSet>(bleeder, "Close Bleeder", Interaction.ConditionType.all, "Position", "Open");
		close.Anim = stroke;
		close.VariableName = "Position";
		close.VariableValue = "Closed";

		GameObject positioner = GameObject.Find("Positioner");
		Var(positioner, "Calibrated", "No", "", 0, 1);
		// Uses ConditionType any with two closed-valve tests. Both valves start at "0", so both
		// conditions hold at the start.
		ScriptAndSet calibrate = Offer<ScriptAndSet>(positioner, "Calibrate Positioner", Interaction.ConditionType.any, "Stove 2 Hot Blast Valve.Valve State", "0", "Stove 3 Hot Blast Valve.Valve State", "0");
		calibrate.Before = "<comment text=\"Calibrating the positioner\"/><delay duration=\"1\"/><cancel/>";
		calibrate.After = "<comment text=\"Positioner calibrated\"/><delay duration=\"1\"/><cancel/>";
		calibrate.Variable = "Calibrated";
		calibrate.Value = "Yes";
		// Uses ConditionType none against Any Stove On Blast = Yes. Stove 1 is on blast at the
		// start, so that condition holds initially.
		ScreenFade reset = Offer<ScreenFade>(positioner, "Reset Positioner", Interaction.ConditionType.none, "Blast Status.Any Stove On Blast", "Yes");
		reset.VariableName = "Cold Air Mix";
		reset.VariableValue = "0";
		reset.Black = Blank("Black");
		Documentation docs = Offer<Documentation>(positioner, "Documents", Interaction.ConditionType.all);
		docs.Documents = new[]
		{
			new DocumentationDoc { Name = "Positioner Manual", URL = "file:///plant/docs/positioner-manual.pdf" },
			new DocumentationDoc { Name = "Calibration Sheet", URL = "file:///plant/docs/positioner-calibration.pdf" },
		};

		GameObject main = GameObject.Find("Hot Blast Main");
		ScreenFade purge = Offer<ScreenFade>(main, "Purge Main", Interaction.ConditionType.all, "Blast Status.All Stoves Heating", "Yes");
		purge.VariableName = "Temperature";
		purge.VariableValue = "20";
		purge.Black = Blank("Black");
		// The only interaction using ConditionType remaining, and it has no conditions.
		Documentation mainDocs = Offer<Documentation>(main, "Main Documents", Interaction.ConditionType.remaining);
		mainDocs.Documents = new[] { new DocumentationDoc { Name = "Main Layout", URL = "file:///plant/docs/hot-blast-main.pdf" } };
	}

	/// <summary>What the scripts name: an inactive marker to clone, a burner's particle system.</summary>
	static void ScriptProps()
	{
		// Parks the template marker below the floor, under a holder object.
		GameObject markers = Obj("Markers", new Vector3(0, -10, 0));
		GameObject arrow = Solid("Arrow", new Vector3(0, -10, 0), new Vector3(0.5f, 1, 0.5f), Mat("Marker", "_Color"), markers.transform);
		Object.Destroy(arrow.GetComponent<BoxCollider>());
		// The arrow is left inactive so scripts can clone it.
		arrow.SetActive(false);
		GameObject burner = Obj("Stove 1 Burner", new Vector3(-20, 1, 20));
		burner.AddComponent<ParticleSystem>().duration = 1;
	}

	/// <summary>Every shared property of the plant as Object.Name = value.</summary>
	public static IEnumerable<string> Values()
	{
		// Gives one line per SharedProperty component across Host.Objects, formatted
		// "ObjectName.PropertyName = value".
		return Host.Objects.SelectMany(g => g.GetComponents<SharedProperty>()).Select(p => p.gameObject.name + "." + p.Name + " = " + p.Value);
	}

	/// <summary>Active objects: name, position, mesh vertex and triangle counts and bounds, material names and texture offsets,
	/// text, playing clip and sound, light.</summary>
	public static IEnumerable<string> Describe()
	{
		foreach(GameObject g in Host.Objects)
		{
			string s = g.name + " at " + g.transform.position + ", rotation " + g.transform.eulerAngles;
			// WorldToScreenPoint gives z as the depth in front of the camera; z > 0 means in
			// front. The y is flipped to a top-left origin: with Screen.height 600 and p.y 100,
			// the screen y reads 500.
			Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
			if(p.z > 0) s += ", screen (" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(Screen.height - p.y) + ")";
			MeshFilter f = g.GetComponent<MeshFilter>();
			if(f != null && f.sharedMesh != null)
				s += ", mesh " + f.sharedMesh.vertexCount + " vertices " + f.sharedMesh.triangles.Length / 3 + " triangles";
			Renderer r = g.GetComponent<Renderer>();
			if(r != null)
			{
				Bounds b = r.bounds;
				// Lists every material. Null slots show as "none", and a texture offset is
				// appended only when it is non-zero.
				s += ", bounds " + b.min + " to " + b.max + ", materials " + string.Join(", ", r.sharedMaterials.Select(m => m == null ? "none"
					: m.name + (m.mainTextureOffset != Vector2.zero ? " offset " + m.mainTextureOffset : ""))) + (r.enabled ? "" : " (hidden)");
			}
			TextMesh text = g.GetComponent<TextMesh>();
			if(text != null) s += ", text \"" + text.text + "\"";
			Animation a = g.GetComponent<Animation>();
			if(a != null)
				foreach(AnimationState state in a)
					if(state.enabled) s += ", playing " + state.name + " at " + state.time.ToString("0.00") + " s";
			AudioSource audio = g.GetComponent<AudioSource>();
			// Sound is reported only while the source is playing.
			if(audio != null && audio.isPlaying) s += ", sound " + audio.clip.name + (audio.loop ? " (looping)" : "");
			Light light = g.GetComponent<Light>();
			if(light != null) s += ", light " + (light.enabled ? "on" : "off");
			yield return s;
		}
	}
}
