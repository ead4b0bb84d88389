/*
 * Simulates one person moving through the susceptible, latent, sick and immune states, and gives
 * each state its color. Each frame a live person copies the Manager's rates and counts down its
 * latent and sick timers. It also rolls for recovery or death, natural death and spontaneous
 * infection, then drifts randomly and wraps around the box edges. Collisions with sick people and
 * mouse clicks cause infection, Kill keeps the Manager's count and list in step, and ReBirth
 * rerolls vaccination.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public enum PersonState
{
    SUSCEPTIBLE, // green
    LATENT,      // gray
    SICK,        // red
    IMMUNE       // blue
}

// Color enum extension
public static class PersonStateExtensions
{
    /// <summary>
    /// Maps each state to its display color. Any value outside the four cases gets black.
    /// </summary>
    public static Color getColor(this PersonState state)
    {
        switch (state)
        {
            case PersonState.SUSCEPTIBLE: return Color.green;
            case PersonState.LATENT: return Color.gray;
            case PersonState.SICK: return Color.red;
            case PersonState.IMMUNE: return new Color(0.0f, 0.0f, 0.5f, 1);
        }
        return Color.black;
    }
}

public class PersonScript : MonoBehaviour
{

    // colors
    private Color clr;

    // state time counters
    public float susTime;

    // state counter
    public PersonState state;

    // to start
    private Vector2 dir;

    private float vacRate = 0.5f;
    public float latTime = 1f;
    public float sickTime = 1f;
    public float deathChance = 0.1f;
    public float natDeathChance = 0.0001f;

    public bool firstPerson;
    private Rigidbody2D personRigidBody;
    private float randDisChance;

    /// <summary>
    /// These hold the seconds left in the latent and sick phases, counted down in Update.
    /// </summary>
    public float latDur;
    public float disDur;
    private float infectionChance;

    // colors, speed
    public Color colorStart = Color.red;
    public Color colorEnd = Color.green;
    public float duration = 1.0f;
    public Renderer rend;

    // data
    public Manager manData;

    // square box values
    public float boxSize = 5f;
    public float boxSizeX = 5f;
    public float boxSizeY = 5f;

    // random movement
    public bool movement = true;

    // Called directly when wanted
    private void Start()
    {
        // The starting velocity is mostly horizontal: x lies within ±2 and y within ±0.1.
        dir = new Vector2(Random.Range(-2f, 2f), Random.Range(-0.1f, 0.1f));
        personRigidBody = GetComponent<Rigidbody2D>();
        personRigidBody.velocity = dir;

        // Settings are read before ReBirth because its vaccination roll and disDur reset use
        // vacRate and sickTime.
        loadFromMan();

        ReBirth();
    }

    // Update is called once per frame
    private void Update()
    {
        float ranNum;
        // A person with firstPerson set is only parked far away. Clones that Manager spawns clear
        // the flag and run the simulation.
        if (!firstPerson)
        {
            // state timer
            if(state == PersonState.SUSCEPTIBLE)
            {
                susTime += Time.deltaTime;
            }
            else
            {
                // susTime grows while a person is susceptible and resets to 0 in any other state,
                // which Manager's average relies on.
                susTime = 0;
            }

            // latent and exposed interactions -> the global time scale can be cacled here
            loadFromMan();
            // The latent phase ends when latDur reaches zero, and the sick timer then starts from
            // the current sickTime. With a latTime of 0, this happens on the first frame after
            // infection.
            if (state == PersonState.LATENT)
            {
                latDur -= Time.deltaTime * 1; // time scale =1
                if (latDur <= 0)
                {
                    disDur = sickTime;
                    state = PersonState.SICK;
                }
            }

            if (state == PersonState.SICK)
            {
                disDur -= Time.deltaTime * 1; // time scale =1
                // Fades from colorStart to colorEnd as the illness runs. With a sickTime of 7 and
                // a disDur of 3.5, both colors weigh 0.5.
                rend.material.color = (disDur / sickTime) * colorStart + (1 - disDur / sickTime) * colorEnd;
            }
            if (disDur <= 0 && state == PersonState.SICK)
            {
                ranNum = Random.Range(0.0f, 1.0f);
                // The person survives when the roll is at least deathChance, so a deathChance of 0
                // always gives immunity.
                if (ranNum >= deathChance)
                {
                    state = PersonState.IMMUNE;
                    ReColor();
                }
                else
                {
                    Kill();
                    // Returning skips the natural-death roll below, which could otherwise call
                    // Kill again and subtract from Manager's numPerson twice.
                    return;
                }
                
            }

            // chance to die a natural death
            ranNum = Random.Range(0.0f, 1.0f);
            // Natural death and spontaneous infection are chances rolled once per frame.
            if (ranNum < natDeathChance)
            {
                Kill();
            }

            // chance to be sick anyway
            ranNum = Random.Range(0.0f, 1.0f);
            if (ranNum < randDisChance)
            {
                // ContractDisease does not check the state, so this roll can turn an immune or
                // sick person latent again.
                ContractDisease();
            }

            // random movement
            if (movement)
            {
                Vector2 ranDir = new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
                personRigidBody.velocity += ranDir;
            }
            // Wraps across the box. With a boxSizeX of 5, an x of 5.1 moves to -4.9.
            if (transform.position.x > boxSizeX)
            {
                transform.position += new Vector3(-boxSizeX * 2, 0);
            }

            if (transform.position.y > boxSizeY)
            {
                transform.position += new Vector3(0, -boxSizeY * 2, 0);
            }

            if (transform.position.x < -boxSizeX)
            {
                transform.position += new Vector3(boxSizeX * 2, 0, 0);
            }

            if (transform.position.y < -boxSizeY)
            {
                transform.position += new Vector3(0, boxSizeY * 2, 0);
            }

        }
        else
        {
            // Keeps a person with firstPerson set far from view, outside the box.
            transform.localPosition = new Vector3(100f, 100f, 100f);
        }

    }

    // loads data from manager
    public void loadFromMan(){
        // Called every frame from Update, so setting changes reach live people at once. vacRate
        // only takes effect in ReBirth.
        vacRate = manData.vacRate;
        randDisChance = manData.randDisChance;
        latTime = manData.latTime;
        sickTime = manData.sickTime;
        infectionChance = manData.infectionChance;
        natDeathChance = manData.natDeathChance;
        deathChance = manData.deathChance;
        boxSizeX = manData.boxSizeX;
        boxSizeY = manData.boxSizeY;
    }

    // person contracts the disease
    private void ContractDisease()
    {
        // Restarts the latent timer even if the person was already latent.
        latDur = latTime;
        state = PersonState.LATENT;
        ReColor();
    }

    public void Kill(){
        // Keeps numPerson and PersonList in step. Destroy removes the object at the end of the
        // frame.
        manData.numPerson -= 1;
        manData.PersonList.Remove(this);
        Destroy(this.gameObject);
    }

    public void ReBirth(){
        disDur = sickTime;
        // random gen vaccination here
        float vacChance = Random.Range(0.0f, 1.0f);
        // Vaccinated people start immune. With a vacRate of 0.8, about four in five do.
        if (vacChance < vacRate)
        {
            state = PersonState.IMMUNE;
        }
        else
        {
            state = PersonState.SUSCEPTIBLE;
        }
        ReColor();
        
    }


    // colors should update live
    private void ReColor()
    {
        clr = state.getColor();
        // Also refreshes rend, which the sick-phase fade in Update writes to.
        rend = GetComponent<Renderer>();
        rend.material.color = clr;
    }

    // infect on click
    private void OnMouseDown()
    {
        // Clicks that land on UI elements are ignored, so using the menus does not infect people.
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            ContractDisease();
        }
    }


    // deprecated for right now
    private void Spawned()
    {
        firstPerson = false;
    }


    // collision in Unity
    // this is where all collisions happen
    private void OnCollisionEnter2D(Collision2D collision2D)
    {
        // first we collide against other men
        PersonScript personScript = collision2D.gameObject.GetComponent<PersonScript>();

        // declare the instance of the man we hit
        PersonState hitState = personScript.state;

        // chance to be infected if sick
        float ranNum = Random.Range(0.0f, 1.0f);
        // Only this person's side of the contact is handled: it becomes latent if susceptible and
        // hit by someone sick, with one infectionChance roll per contact. The other person's own
        // callback handles the reverse.
        if (ranNum < infectionChance)
        {
            if (state == PersonState.SUSCEPTIBLE && hitState == PersonState.SICK){
                ContractDisease();
            }
            
        }


    }
}
