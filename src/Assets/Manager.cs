/*
 * Runs the population side of the simulation. It spawns PersonScript clones into a box, and each
 * frame it holds their count at a target by spawning or killing random people, applies random
 * births and rebirths, and tallies each state in LateUpdate for the graphs to read. Presets and
 * PlayerPrefs slots set the shared rates that live people copy through loadFromMan, and ReBirthAll
 * rerolls vaccination after the settings change. numPerson is kept by hand: spawnNewPerson adds
 * one and PersonScript.Kill subtracts one, so it matches PersonList only while every removal goes
 * through Kill.
 */
using UnityEngine;


using System.Collections.Generic;


public class Manager : MonoBehaviour
{

    public PersonScript Person;
    /// <summary>
    /// Holds every spawned clone. PersonScript.Kill removes entries, and the random picks in Update
    /// index into this list.
    /// </summary>
    public List<PersonScript> PersonList;

    public float vacRate { get; set; }
    public float randDisChance { get; set; }
    public float latTime { get; set; }
    public float sickTime { get; set; }
    public float reBirthChance { get; set; }
    public float infectionChance { get; set; }
    public float birthRate { get; set; }
    public float natDeathChance { get; set; }
    public float deathChance{get; set;}
    public int iniNumPersons;
    public bool showOptions;

    public int preset;

    public float avgSusTime;
    /// <summary>
    /// A float head count that Update compares against desiredNumPerson. It is changed only by
    /// spawnNewPerson and PersonScript.Kill.
    /// </summary>
    public float numPerson;
    private string numPersonString;

    // show graphs
    public float numSus;
    /// <summary>
    /// These state tallies are rebuilt from zero in every LateUpdate. numSus counts people with a
    /// nonzero susTime, which PersonScript only accumulates while a person is susceptible.
    /// </summary>
    public float numLat;
    public float numSick;
    public float numImmune;

    private float randNum;
    public float desiredNumPerson { get; set; }

    public bool demo = true;

    // people boxes
    public int totPersons = 6;
    public float boxSize = 5f;
    public float boxSizeX = 5f;
    public float boxSizeY = 5f;

    // gui with position
    public int guiX = 10;
    public int guiY = 10;

    public float updateFrequency { get; set; }

    // Start is called before the first frame update
    private void Start()
    {
        updateFrequency = 50;
        // instantiate all people
        for (int i = 0; i < iniNumPersons; i++)
        {
            spawnNewPerson();
        }
        // The preset is applied after spawning, but each clone reads its settings in its own
        // Start, which runs after this method returns. The clones therefore still pick up preset
        // 2's rates and vaccination.
        SettingsAsPreset(2);
    }

    // Update is called once per frame
    private void Update()
    {
        randNum = Random.Range(0.0f, 1.0f);
        if (randNum < birthRate)
        {
            spawnNewPerson();
        }

        // Brings numPerson to desiredNumPerson within this one frame. For example, with 990 people
        // and a target of 1000 it spawns ten. A birth above pushes the count to the target plus
        // one, which this loop undoes by killing a random person.
        while (numPerson != desiredNumPerson)
        {
            if (numPerson < desiredNumPerson)
            {
                spawnNewPerson();
            }
            if(numPerson > desiredNumPerson)
            {
                killRandomPerson();
            }
        }

        // rebirth
        randNum = Random.Range(0.0f, 1.0f);
        // Rebirth replaces a random person with a fresh clone, so the head count stays the same.
        if (randNum < reBirthChance)
        {
            int index = Random.Range(0, PersonList.Count);
            PersonList[index].Kill();
            spawnNewPerson();
        }

        // Demo mode reseeds the outbreak when last frame's tallies show nobody latent or sick. It
        // sets the state directly, so that person's stored latDur decides when they turn sick.
        if (demo && numLat + numSick < 1)
        {
            int index = Random.Range(0, PersonList.Count);
            PersonList[index].state = PersonState.LATENT;
        }
    }


    private void killRandomPerson()
    {
        int index = Random.Range(0, PersonList.Count);
        PersonList[index].Kill();
    }

    private void spawnNewPerson()
    {
        // guaranteed to spawn the person within the bounds
        float x = Random.Range(-boxSizeX, boxSizeX);
        float y = Random.Range(-boxSizeY, boxSizeY);
        PersonScript personScript = Instantiate(Person, new Vector3(x, y, 0), Quaternion.identity);
        // Clones need firstPerson false, because PersonScript.Update parks any person with it set
        // far off screen instead of simulating it.
        personScript.firstPerson = false;
        PersonList.Add(personScript);

        numPerson += 1;
    }

    private void LateUpdate()
    {
        // stats for update
        avgSusTime = 0f;
        numSus = 0f;
        numLat = 0f;
        numSick = 0f;
        numImmune = 0f;

        foreach (PersonScript p in PersonList)
        {
            // avg sus
            if (p.susTime != 0)
            {
                avgSusTime += p.susTime;
                numSus++;
            }
            // sick
            if (p.state == PersonState.LATENT)
                numLat++;
            if (p.state == PersonState.SICK)
                numSick++;
            if (p.state == PersonState.IMMUNE)
                numImmune++;
        }

        // Turns the summed susceptible time into a mean over numSus.
        avgSusTime /= numSus;
        numPersonString = numPerson.ToString();
    }

    /// <summary>
    /// Presets 0 to 2 each overwrite the same nine settings and leave randDisChance alone, and any
    /// other number changes nothing. Live people pick up the rates on their next loadFromMan, but
    /// vaccination is only rerolled by ReBirthAll.
    /// </summary>
    public void SettingsAsPreset(int preset){
        switch(preset)
        {
            case 0:
                // Perfect world (everyone sees the same thing, and its incrediably isolated)

                // deterministic part
                vacRate = .2f;
                latTime = 0f;
                sickTime = 10f;
                infectionChance = 1f; // more than 90% infection chance to go along with contact
                birthRate = 0f;
                deathChance = 0f;
                natDeathChance = 0f;
                reBirthChance = 0f;
                desiredNumPerson = 1000;
                
                break;
            case 1:
                // World (everyone is randomly mixed, and enough time in between for transmission)
                // NOTE: changeable nums

                // deterministic part
                vacRate = .2f;
                latTime = 7f;
                sickTime = 7f;
                infectionChance = 1f;
                birthRate = 0.00f;
                deathChance = 0f;
                natDeathChance = 0f;
                reBirthChance = 0f;
                desiredNumPerson = 1000;
                
                break;
            case 2: // new demo
                
                // deterministic part
                vacRate = .8f;
                latTime = 7f;
                sickTime = 7f;
                infectionChance = 1f;
                birthRate = 0f;
                deathChance = 0f;
                natDeathChance = 0f;
                reBirthChance = .1f;
                desiredNumPerson = 1000;
                
                break;
        }
    }

    /// <summary>
    /// loadFromMan must run first so that ReBirth rolls vaccination and resets disDur with the
    /// current vacRate and sickTime.
    /// </summary>
    public void ReBirthAll()
    {
        foreach (PersonScript p in PersonList)
        {
            p.loadFromMan();
            p.ReBirth();
        }
    }

    // options in the GUI
    public void changeShowOptions(){
        showOptions = !showOptions;
    }

    // saving and loading per slot
    public void saveDataInSpot(int i)
    {
        // Each key joins the setting name with the slot number, so slot 2 stores vacRate under
        // "vacRate2". desiredNumPerson is not part of the slot.
        PlayerPrefs.SetInt("totPersons" + i, totPersons);
        PlayerPrefs.SetFloat("vacRate" + i, vacRate);
        PlayerPrefs.SetFloat("randDisChance" + i, randDisChance);
        PlayerPrefs.SetFloat("latTime" + i, latTime);
        PlayerPrefs.SetFloat("sickTime" + i, sickTime);
        PlayerPrefs.SetFloat("reBirthChance" + i, reBirthChance);
        PlayerPrefs.SetFloat("infectionChance" + i, infectionChance);
        PlayerPrefs.SetFloat("birthRate" + i, birthRate);
        PlayerPrefs.SetFloat("natDeathChance" + i, natDeathChance);
        PlayerPrefs.SetFloat("deathChance" + i, deathChance);
    }
    public void loadDataFromSpot(int i)
    {
        // A slot that was never saved reads back as 0 for every value, since PlayerPrefs returns
        // its default for missing keys.
        totPersons = PlayerPrefs.GetInt("totPersons" + i);
        vacRate = PlayerPrefs.GetFloat("vacRate" + i);
        randDisChance = PlayerPrefs.GetFloat("randDisChance" + i);
        latTime = PlayerPrefs.GetFloat("latTime" + i);
        sickTime = PlayerPrefs.GetFloat("sickTime" + i);
        reBirthChance = PlayerPrefs.GetFloat("reBirthChance" + i);
        infectionChance = PlayerPrefs.GetFloat("infectionChance" + i);
        birthRate = PlayerPrefs.GetFloat("birthRate" + i);
        natDeathChance = PlayerPrefs.GetFloat("natDeathChance" + i);
        deathChance = PlayerPrefs.GetFloat("deathChance" + i);
    }

    public void SaveData(){
        // Writes the pending PlayerPrefs changes from saveDataInSpot to storage.
        PlayerPrefs.Save();
    }
}
