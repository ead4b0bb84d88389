/*
 * Plays whole scenes through the same typed commands that the start reads, then checks the
 * Manager's counters, the persons' states and positions, show's lines and the graphs' particles.
 * Play builds a fresh Scene, which resets the Player's shared scene, so only each test's own
 * objects take part in its frames. Run captures one command's output, Show turns show's lines into
 * a dictionary by name, and Count tallies PersonList by state. Persons' states are drawn from an
 * unseeded Random, so tests that count them accept ranges rather than exact numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Each test plays the start's own scene with its commands; the stand-in holds one scene at a time,
// so the tests of this one class run one after another, each from a fresh scene
public class SceneTests
{
    /// <summary>
    /// The commands run in the order given, and later Run calls continue from the scene they leave.
    /// </summary>
    private static Scene Play(params string[] commands)
    {
        Scene scene = new Scene();
        foreach (string command in commands)
        {
            Run(scene, command);
        }
        return scene;
    }

    private static string Run(Scene scene, string command)
    {
        StringWriter output = new StringWriter();
        scene.Run(command, output);
        return output.ToString();
    }

    // show's lines, by what they name
    private static Dictionary<string, string> Show(Scene scene)
    {
        // Each line is split at its first colon, so "StartMenu menu: on" gives the key StartMenu
        // menu and the value on, with ": " skipped; two lines with the same name would make
        // ToDictionary throw.
        return Run(scene, "show").Split('\n', System.StringSplitOptions.RemoveEmptyEntries)
            .ToDictionary(line => line.Substring(0, line.IndexOf(':')), line => line.Substring(line.IndexOf(':') + 2));
    }

    private static int Count(Scene scene, PersonState state)
    {
        // This is counted from the list itself so that it can be checked against the manager's own
        // counters.
        return scene.manager.PersonList.Count(p => p.state == state);
    }

    [Fact]
    public void ThePopulationGrowsIsVaccinatedAndTheInfectionRunsItsCourse()
    {
        Scene scene = Play("frames 2");
        Manager man = scene.manager;
        Assert.Equal(1000, man.numPerson);
        Assert.Equal(1000, man.PersonList.Count);
        // The immune share is drawn at random, so it is checked as a range.
        Assert.InRange(Count(scene, PersonState.IMMUNE), 700, 900);
        Assert.True(man.numLat + man.numSick >= 1, "the demo seeds an infection");

        // With rebirth off the list keeps the same persons while one is followed, and 0.5 s for
        // each stage is 0.5 / 0.02 = 25 frames.
        Run(scene, "set reBirthChance 0");
        Run(scene, "set latTime 0.5");
        Run(scene, "set sickTime 0.5");
        Run(scene, "frames 1");
        PersonScript person = man.PersonList.First(p => p.state == PersonState.SUSCEPTIBLE);
        // click takes the person's index in PersonList.
        Run(scene, "click " + man.PersonList.IndexOf(person));
        int sickAt = 0;
        int frame = 0;
        // The 60-frame cap ends the loop if the person never becomes immune, so the assertions
        // below fail rather than the test hanging.
        while (person.state != PersonState.IMMUNE && frame < 60)
        {
            Run(scene, "frames 1");
            frame++;
            if (person.state == PersonState.SICK && sickAt == 0)
            {
                sickAt = frame;
            }
            // After every frame the manager's counters must match a count of the list.
            Assert.Equal(man.PersonList.Count, man.numPerson);
            Assert.Equal(Count(scene, PersonState.LATENT), man.numLat);
            Assert.Equal(Count(scene, PersonState.SICK), man.numSick);
            Assert.Equal(Count(scene, PersonState.IMMUNE), man.numImmune);
        }
        // 0.5 s at 50 frames a second, each
        Assert.InRange(sickAt, 24, 26);
        // With sickAt near 25, the immune frame should come about 25 frames later, which the range
        // 23 to 26 allows.
        Assert.InRange(frame - sickAt, 23, 26);
        Assert.Equal(PersonState.IMMUNE, person.state);

        // one who dies of it leaves the list and the count
        Run(scene, "set deathChance 1");
        // This frame lets the new death chance take hold before a susceptible person is picked.
        Run(scene, "frames 1");
        person = man.PersonList.First(p => p.state == PersonState.SUSCEPTIBLE);
        Run(scene, "click " + man.PersonList.IndexOf(person));
        // 52 frames cover the 25 latent and 25 sick frames with two to spare, by which time the
        // person must be gone from the list.
        Run(scene, "frames 52");
        Assert.DoesNotContain(person, man.PersonList);
        Assert.Equal(man.PersonList.Count, man.numPerson);
    }

    [Fact]
    public void APersonLeavingTheBoxComesInOnTheOtherSide()
    {
        Scene scene = Play();
        PersonScript person = scene.manager.PersonList[0];
        // This puts the person half a unit past x = 40 and y = -40; one frame later it must be
        // back inside, near the opposite edges.
        person.transform.position = new Vector3(40.5f, -40.5f, 0f);
        Run(scene, "frames 1");
        Assert.InRange(person.transform.position.x, -40f, -39f);
        Assert.InRange(person.transform.position.y, 39f, 40f);
    }

    // puts a sick person and another in the state given side by side, at a spot of their own, and gives the other's state a frame later
    private static PersonState Touch(Scene scene, string infectionChance, PersonState state, int spot)
    {
        // The chance goes through set like any slider value, before the pair is placed.
        Run(scene, "set infectionChance " + infectionChance);
        // OnCollisionEnter2D is sent only when a pair begins to touch, and bodies touch within 2 ×
        // 0.5 = 1 unit; the other person is picked more than 1 unit away in x, so the pair was not
        // touching before and this frame sends the message.
        PersonScript sick = scene.manager.PersonList[spot];
        // one that was not touching it already
        PersonScript other = scene.manager.PersonList.Skip(spot + 1)
            .First(p => System.Math.Abs(p.transform.position.x - sick.transform.position.x) > 1f);
        sick.state = PersonState.SICK;
        other.state = state;
        // Spots 0, 1 and 2 put the sick person at x = -20, -10 and 0 and the other 0.5 to its
        // right, inside the 1-unit reach, while pairs from earlier calls stay 10 units apart.
        sick.transform.position = new Vector3(spot * 10f - 20f, 0f, 0f);
        other.transform.position = new Vector3(spot * 10f - 19.5f, 0f, 0f);
        Run(scene, "frames 1");
        return other.state;
    }

    [Fact]
    public void ContactInfectsOnlyASusceptiblePersonAtTheInfectionChance()
    {
        // The first frame gives the scripts already in the scene their Start, and rebirth off
        // keeps the list from changing between the three contacts.
        Scene scene = Play("frames 1", "start", "set reBirthChance 0");
        // Chance 1 must turn a susceptible person latent, chance 0 must leave one susceptible, and
        // an immune person must stay immune even at chance 1.
        Assert.Equal(PersonState.LATENT, Touch(scene, "1", PersonState.SUSCEPTIBLE, 0));
        Assert.Equal(PersonState.SUSCEPTIBLE, Touch(scene, "0", PersonState.SUSCEPTIBLE, 1));
        Assert.Equal(PersonState.IMMUNE, Touch(scene, "1", PersonState.IMMUNE, 2));
    }

    [Fact]
    public void AClickInfectsAPersonUnlessThePointerIsOverTheUI()
    {
        Scene scene = Play("start");
        int i = scene.manager.PersonList.FindIndex(p => p.state == PersonState.SUSCEPTIBLE);
        // With ui the click is made over the UI and must be ignored; the next click, without it,
        // clears that flag and must infect.
        Run(scene, "click " + i + " ui");
        Assert.Equal(PersonState.SUSCEPTIBLE, scene.manager.PersonList[i].state);
        Run(scene, "click " + i);
        Assert.Equal(PersonState.LATENT, scene.manager.PersonList[i].state);
    }

    [Fact]
    public void SlidersChangeThePersonsAndTheOptionsMenu()
    {
        // The slider value is set before any frame, and one frame later both the counter and the
        // list must hold 500.
        Scene scene = Play("set desiredNumPerson 500", "frames 1");
        Assert.Equal(500, scene.manager.numPerson);
        Assert.Equal(500, scene.manager.PersonList.Count);

        // 0.3 of 1200 is 360 immune, checked as 240 to 480 because each person is drawn at random;
        // the options texts must show the rate as a percentage and the count as typed.
        scene = Play("set desiredNumPerson 1200", "set vacRate 0.3", "rebirth", "frames 2");
        Assert.Equal(1200, scene.manager.PersonList.Count);
        Assert.InRange(Count(scene, PersonState.IMMUNE), 240, 480);
        Dictionary<string, string> screen = Show(scene);
        Assert.Equal("30 %", screen["OptionsMenu vacRateText"]);
        Assert.Equal("1200", screen["OptionsMenu desiredNumPersonText"]);
    }

    [Fact]
    public void PresetsSetTheirValuesAndRerollThePersons()
    {
        // vacRate 1 with a rebirth makes all 1000 immune, so a lower immune count after each
        // preset shows that the preset rerolled the persons.
        Scene scene = Play("set vacRate 1", "rebirth");
        Assert.Equal(1000, Count(scene, PersonState.IMMUNE));
        // vacRate, latTime, sickTime, reBirthChance of presets 0, 1 and 2
        float[][] presets = { new[] { 0.2f, 0f, 10f, 0f }, new[] { 0.2f, 7f, 7f, 0f }, new[] { 0.8f, 7f, 7f, 0.1f } };
        for (int i = 0; i < presets.Length; i++)
        {
            Run(scene, "set vacRate 1");
            Run(scene, "rebirth");
            Run(scene, "preset " + i);
            Manager man = scene.manager;
            // Array equality compares the four values exactly, element by element.
            Assert.Equal(presets[i], new[] { man.vacRate, man.latTime, man.sickTime, man.reBirthChance });
            // This allows 100 either side of the rate times 1000, so 100 to 300 for a rate of 0.2.
            Assert.InRange(Count(scene, PersonState.IMMUNE), presets[i][0] * 1000 - 100, presets[i][0] * 1000 + 100);
            // Right after a preset, nobody may be latent or sick.
            Assert.Equal(1000, Count(scene, PersonState.IMMUNE) + Count(scene, PersonState.SUSCEPTIBLE));
        }
    }

    [Fact]
    public void TheStartMenuGivesWayToTheChosenMenusAndEscapeFlipsThem()
    {
        // Escape is pressed before the first frame, while the start menu is still up; the menu
        // must stay, with the preset toggle's parent off and the graph hidden.
        Scene scene = Play("key escape", "frames 1");
        Dictionary<string, string> screen = Show(scene);
        Assert.Equal("on", screen["StartMenu menu"]);
        Assert.Equal("off", screen["StartMenu presetToggleParent"]);
        Assert.False(scene.grapher.ShowGraph);

        // The preset toggle is already on from the constructor, so both toggles are on when start
        // is pressed, and every menu listed below must show.
        Run(scene, "toggle options");
        Run(scene, "start");
        screen = Show(scene);
        Assert.False(scene.manager.demo);
        Assert.Equal("off", screen["StartMenu menu"]);
        foreach (string shown in new[] { "presetToggleParent", "optionsToggleParent", "graphToggleParent", "presetMenu", "optionsMenu", "rebirthButton" })
        {
            Assert.Equal("on", screen["StartMenu " + shown]);
        }

        // The key counts only in the frame that follows; escape must then bring back the menu,
        // hide the other menus and show the graph.
        Run(scene, "key escape");
        Run(scene, "frames 1");
        screen = Show(scene);
        Assert.Equal("on", screen["StartMenu menu"]);
        Assert.Equal("off", screen["StartMenu graphToggleParent"]);
        Assert.Equal("off", screen["StartMenu optionsMenu"]);
        Assert.True(scene.grapher.ShowGraph);

        // A fresh start with the options toggle left off must not show the options.
        Assert.False(Play("start").manager.showOptions);
    }

    [Fact]
    public void GraphsShiftTheirPointsAndAddEachStatesShare()
    {
        // after frame 49 the graphs update on the next frame, with the counts of this one
        Scene scene = Play("frames 49", "toggle graph", "toggle LAT");
        Manager man = scene.manager;
        List<MonoBehaviour> graphs = new List<MonoBehaviour> { scene.grapher };
        graphs.AddRange(scene.graphs);
        // the Grapher's, then the GrapherLats' in the order of GraphOf: SUS, SICK, LAT, IMMUNE
        float[] shares = { man.numSick, man.numSus, man.numSick, man.numLat, man.numImmune };
        // These are the expected colours in the same order, compared as Color32 bytes so that both
        // sides round alike.
        Color[] colours = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(1, 0, 0), new Color(0.5f, 0.5f, 0.5f), new Color(0, 0, 0.8f) };
        // These are every graph's point heights before the update, kept for the shift check.
        float[][] before = graphs.Select(g => g.GetComponent<ParticleSystem>().particles.Select(p => p.position.y).ToArray()).ToArray();
        Run(scene, "frames 1");

        for (int g = 0; g < graphs.Count; g++)
        {
            ParticleSystem.Particle[] points = graphs[g].GetComponent<ParticleSystem>().particles;
            bool shown = graphs[g] == scene.grapher || graphs[g] == scene.graphs[(int)GrapherLat.GraphOf.LAT];
            for (int i = 0; i < points.Length - 1; i++)
            {
                // Each point must take the height its right-hand neighbour had, to four decimal
                // places, so the curve moves one step left.
                Assert.Equal(before[g][i + 1], points[i].position.y, 4);
                Assert.Equal((Color32)colours[g], points[i].startColor);
                // Size 0.3 shows a point and 0 hides it, and show reports the same from the first
                // point.
                Assert.Equal(shown ? 0.3f : 0f, points[i].startSize);
            }
            // The new last point must sit the state's share above the graph, so 50 sick out of
            // 1000 persons gives 0.05.
            Assert.Equal(shares[g] / man.numPerson, points[points.Length - 1].position.y - graphs[g].transform.position.y, 4);
        }
        // Each panel background must follow its own graph: on for the Grapher and off for the
        // hidden SICK graph.
        Assert.Equal("on", Show(scene)["Graph panelBackground"]);
        Assert.Equal("off", Show(scene)["SICKGraph panelBackground"]);

        Run(scene, "toggle graph");
        // After the Grapher is toggled off, 50 frames let another update run, after which its
        // points must have size 0.
        Run(scene, "frames 50");
        Assert.Equal(0f, scene.grapher.GetComponent<ParticleSystem>().particles[0].startSize);
        Assert.Equal("off", Show(scene)["Graph panelBackground"]);
    }

    [Fact]
    public void ASavedSlotIsLoadedBackInALaterRun()
    {
        // A temporary file of its own keeps this test away from the store in the working folder,
        // and setting path drops any store already read.
        string file = Path.GetTempFileName();
        PlayerPrefs.path = file;
        // preset 0 after the save changes vacRate and latTime, so the values that the later run
        // finds can only come from slot 1.
        Play("set vacRate 0.3", "set latTime 2", "save 1", "preset 0");

        // a later run reads the store anew from its file
        PlayerPrefs.path = file;
        // After the load, one frame must bring the options menu's text to 30 %.
        Scene scene = Play("load 1", "frames 1");
        Assert.Equal(0.3f, scene.manager.vacRate);
        Assert.Equal(2f, scene.manager.latTime);
        Assert.Equal("30 %", Show(scene)["OptionsMenu vacRateText"]);
        File.Delete(file);
    }
}
