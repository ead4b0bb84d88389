/*
 * Builds in code the GameObjects of one scene (a Manager, a person template, a Grapher, four
 * GrapherLat graphs, an options menu and a start menu) and turns typed commands into what the
 * player would do to them. The constructor must run first: it resets the Player's scene, creates
 * every object, fills the scripts' public GameObject, Text, Slider and Toggle fields through Wire,
 * and plays one frame. Run then handles one command a line by calling a script's method, changing
 * a UI value, pressing a key or clicking a person. Show prints the GameObjects and Texts that Wire
 * recorded, and each graph's point heights.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

// The host's part: builds the objects that the Unity scene would hold, wires them as the scene would,
// and turns typed commands into what the player's buttons, sliders, keys and clicks do
public class Scene
{
    /// <summary>
    /// The tests read these scripts and their fields directly, beside the typed commands.
    /// </summary>
    public Manager manager;
    public StartMenuManager startMenu;
    public Grapher grapher;
    public GrapherLat[] graphs = new GrapherLat[4]; // one for each GraphOf

    // what show prints
    private List<GameObject> shown = new List<GameObject>();
    /// <summary>
    /// Text components that Wire made; Show prints each one's current text after the GameObjects'
    /// on and off lines.
    /// </summary>
    private List<Text> texts = new List<Text>();

    /// <summary>
    /// NewScene runs first because it empties the Player's object list, so only the GameObjects
    /// created below take part in later frames; Wire runs on each script once its own GameObject
    /// exists, since the wired objects are named after it.
    /// </summary>
    public Scene()
    {
        Player.NewScene();
        // The Camera's constructor makes it Camera.main, and ScreenToWorldPoint measures from this
        // position.
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);

        manager = new GameObject("Manager").AddComponent<Manager>();
        manager.PersonList = new List<PersonScript>();
        manager.iniNumPersons = 10;
        manager.boxSizeX = 40f;
        manager.boxSizeY = 40f;

        // the person template: the manager makes every other person from it
        GameObject person = new GameObject("Person");
        // The Rigidbody2D lets the physics step move the template's copies and send them
        // OnCollisionEnter2D; the Renderer's Cloned gives each copy its own Material, so a colour
        // set on one copy stays on that copy.
        person.AddComponent<Rigidbody2D>();
        person.AddComponent<Renderer>();
        manager.Person = person.AddComponent<PersonScript>();
        manager.Person.manData = manager;
        manager.Person.firstPerson = true;

        grapher = Graph<Grapher>("Graph");
        for (int i = 0; i < graphs.Length; i++)
        {
            // Casting the index to GraphOf and appending text gives the value's name, so graphs
            // are named like SICKGraph and their wired objects like SICKGraph panelBackground, the
            // names that show prints and the tests look up.
            graphs[i] = Graph<GrapherLat>((GrapherLat.GraphOf)i + "Graph");
            graphs[i].thisGraph = (GrapherLat.GraphOf)i;
        }

        OptionsMenu optionsMenu = new GameObject("OptionsMenu").AddComponent<OptionsMenu>();
        optionsMenu.gmMan = manager;
        Wire(optionsMenu);

        startMenu = new GameObject("StartMenu").AddComponent<StartMenuManager>();
        startMenu.manager = manager;
        startMenu.graphSystem = grapher;
        Wire(startMenu);
        // A Toggle here only holds a bool, so this fires no event; the start menu sees the preset
        // toggle on whenever it reads it.
        startMenu.presetToggle.isOn = true;

        // the player shows the first frame before anything can be pressed
        Player.Frame();
    }

    /// <summary>
    /// The ParticleSystem is added before the script, so the script's GetComponent finds it from
    /// its first frame on.
    /// </summary>
    private T Graph<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject graph = new GameObject(name);
        graph.AddComponent<ParticleSystem>();
        T script = graph.AddComponent<T>();
        Wire(script);
        // Grapher and GrapherLat have these fields alike
        dynamic fields = script;
        fields.man = manager;
        fields.boundXHigh = 3f;
        fields.boundYHigh = 1f;
        return script;
    }

    // sets the script's GameObject and UI fields to new objects named after them, as the scene's inspector would
    private void Wire(MonoBehaviour script)
    {
        // GetFields with no flags yields only public fields, inherited ones included; non-public
        // fields and fields of any other type keep the values the script gave them.
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            // For example, a field named menu on the StartMenu object becomes a GameObject named
            // StartMenu menu.
            string name = script.gameObject.name + " " + field.Name;
            if (field.FieldType == typeof(GameObject))
            {
                // Each new GameObject also joins the Player's scene; whatever a script passes to
                // SetActive on it is what Show reports as on or off.
                shown.Add(new GameObject(name));
                field.SetValue(script, shown[shown.Count - 1]);
            }
            else if (field.FieldType == typeof(Text))
            {
                texts.Add(new GameObject(name).AddComponent<Text>());
                field.SetValue(script, texts[texts.Count - 1]);
            }
            else if (field.FieldType == typeof(Slider))
            {
                // Sliders and Toggles are not recorded, since Show never prints them; commands
                // reach them through the script's fields.
                field.SetValue(script, new GameObject(name).AddComponent<Slider>());
            }
            else if (field.FieldType == typeof(Toggle))
            {
                field.SetValue(script, new GameObject(name).AddComponent<Toggle>());
            }
        }
    }

    // runs one typed command
    public void Run(string line, TextWriter output)
    {
        // An empty or blank line gives no words and falls to the default case, which prints the
        // command list.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "frames":
                // A count of 0 or less plays no frame but still prints the counts; a missing count
                // throws.
                for (int i = int.Parse(words[1]); i > 0; i--)
                {
                    Player.Frame();
                }
                output.WriteLine("frame " + Time.frameCount + ": persons " + manager.numPerson + ", susceptible " + manager.numSus
                    + ", latent " + manager.numLat + ", sick " + manager.numSick + ", immune " + manager.numImmune);
                break;
            case "start":
                startMenu.InitialStart();
                break;
            case "preset":
                startMenu.setPreset(int.Parse(words[1]));
                break;
            case "rebirth":
                manager.ReBirthAll();
                break;
            case "set":
                // as a slider's event sets the property
                typeof(Manager).GetProperty(words[1]).SetValue(manager, float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "toggle":
                if (words[1] == "preset")
                    startMenu.presetToggle.isOn = !startMenu.presetToggle.isOn;
                else if (words[1] == "options")
                    startMenu.optionsToggle.isOn = !startMenu.optionsToggle.isOn;
                else if (words[1] == "graph")
                    grapher.ChangeDisplay();
                else
                    graphs[(int)Enum.Parse<GrapherLat.GraphOf>(words[1])].ChangeDisplay();
                break;
            case "options":
                manager.changeShowOptions();
                break;
            case "key":
                // The key counts only during the next frame: Frame clears the pressed keys at its
                // end, so frames must follow for a script to see it.
                Input.Press(words[1]);
                break;
            case "click":
                // This is set on every click, so a click without ui clears what an earlier ui
                // click set; the person's scripts can read it through IsPointerOverGameObject
                // while they handle the message.
                EventSystem.current.pointerOverUI = words.Length > 2 && words[2] == "ui";
                // The message is sent at once, outside any frame; an index outside PersonList
                // throws.
                manager.PersonList[int.Parse(words[1])].gameObject.SendMessage("OnMouseDown");
                break;
            case "save":
                // the slot's save button
                manager.saveDataInSpot(int.Parse(words[1]));
                manager.SaveData();
                break;
            case "load":
                manager.loadDataFromSpot(int.Parse(words[1]));
                break;
            case "show":
                Show(output);
                break;
            default:
                output.WriteLine("commands: frames N, start, preset N, rebirth, set NAME VALUE, toggle preset|options|graph|SUS|LAT|SICK|IMMUNE, options, key NAME, click I [ui], save N, load N, show");
                break;
        }
    }

    // what the screen shows
    private void Show(TextWriter output)
    {
        // GameObjects come first, in the order Wire made them, then the Texts, then one line for
        // each graph.
        foreach (GameObject o in shown)
        {
            output.WriteLine(o.name + ": " + (o.activeSelf ? "on" : "off"));
        }
        foreach (Text text in texts)
        {
            output.WriteLine(text.gameObject.name + ": " + text.text);
        }
        List<MonoBehaviour> all = new List<MonoBehaviour>(graphs);
        // The Grapher goes first, then the four GrapherLats in GraphOf order.
        all.Insert(0, grapher);
        foreach (MonoBehaviour graph in all)
        {
            ParticleSystem.Particle[] points = graph.GetComponent<ParticleSystem>().particles;
            // Only the first point's size decides between shown and hidden; particles stays null
            // until the graph's script has called SetParticles, so show needs that first update to
            // have happened.
            output.Write(graph.gameObject.name + (points[0].startSize > 0 ? ": shown," : ": hidden,"));
            foreach (ParticleSystem.Particle p in points)
            {
                // Heights are measured from the graph's own position and rounded to two places, so
                // a point 0.237 above it prints 0.24.
                output.Write(" " + (p.position.y - graph.transform.position.y).ToString("0.00", CultureInfo.InvariantCulture));
            }
            output.WriteLine();
        }
    }
}
