using UnityEngine;

/// <summary>
/// Same scrolling graph as Grapher, but it plots the share of persons in the state chosen by
/// thisGraph. Each state has its own color, and the update period comes from Manager.
/// </summary>
public class GrapherLat : MonoBehaviour
{
    [Range(10, 100)]
    public int resolution = 10; // default resolution

    private int currentResolution;

    public GameObject panelBackground;

    // how far in x to go from x start before reset
    public float boundXLow;
    public float boundXHigh;

    public float boundYLow;
    public float boundYHigh;

    public bool ShowGraph;
    public float PointSize;

    // ui man
    public Manager man;
    private float numInState;
    private float numPerson;

    // update frequency of the graph
    public int updateFrequency { get; set; }
    private int curFrame;

    // points in the graph
    private ParticleSystem.Particle[] points;

    private bool doneUpdating = true;

    // which "graph"
    public GraphOf thisGraph = GraphOf.SICK;
    public enum GraphOf{
        SUS,
        SICK,
        LAT,
        IMMUNE
    };

    private void CreatePoints()
    {
        if (resolution < 10 || resolution > 100)
        {
            Debug.LogWarning("Grapher resolution out of bounds, resetting to minimum.", this);
            resolution = 10;
        }
        currentResolution = resolution;
        points = new ParticleSystem.Particle[resolution];
        // Even spacing. For example, boundXHigh 9 and resolution 10 gives 1 unit between points.
        float increment = boundXHigh / (resolution - 1);
        for (int i = 0; i < resolution; i++)
        {
            float x = i * increment + boundXLow;

            points[i].position = transform.position + new Vector3(x, boundYLow, 0f);
            points[i].startColor = new Color(0f, (x) / boundXHigh, 0f);
            points[i].startSize = PointSize;
        }
    }

    private void UpdatePoints()
    {
        if (numPerson > 0)
        {
            float increment = boundXHigh / (resolution - 1);
             // Left to right, so each point copies its neighbour's height before that neighbour
             // changes.
             for (int i = 0; i < resolution - 1; i++)
            {
                // first we update all of the points
                // run through every point except the final one
                
                // x value is where the next point is supposed to be
                // i == 0 -> x = 0 -> the next point is in the proper place
                // i == resolution - 1 the final point in the graph
                points[i].position = new Vector3(points[i].position.x, points[i + 1].position.y, 0);

                // we also update the "PointSize" and the color	
                points[i].startSize = PointSize;
                // Colors stay with the index and do not move with the heights. The last index
                // keeps the color it got in CreatePoints.
                if (thisGraph == GraphOf.SICK)
                {
                    points[i].startColor = Color.red;
                }
                else if (thisGraph == GraphOf.LAT)
                {
                    points[i].startColor = Color.gray;
                }
                else if (thisGraph == GraphOf.IMMUNE)
                {
                    points[i].startColor = new Color(0, 0, 0.8f);
                }
                else if (thisGraph == GraphOf.SUS)
                {
                    points[i].startColor = Color.green;
                }

            }

            // we have a proportion of sick to persons that can be calced
            // person -> bound high, sick -> y value added onto the ground
            // 6/6 * boundYHigh + boundYLow = guaranteed man at the top = boundYHigh
            // 0/6 * boundYHigh + boundYLow = minimum possible = boundYLow
            float tallest = (numInState / numPerson) * boundYHigh + boundYLow;
            // Share of persons in the chosen state, mapped into the y range. For example, 300 of
            // 1000 with boundYHigh 5 and boundYLow 0 gives 1.5.
            points[resolution - 1].position = transform.position + new Vector3((resolution - 1) * increment + boundXLow, tallest, 0f);
            doneUpdating = true;
        }
        
    }

    // start
    private void Start()
    {
        updateFrequency = 50;

        // here we can simply place where this object is within the view frame
        Vector3 screenPosition = new Vector3(150f, 75f, 0f);
        transform.localPosition = Camera.main.ScreenToWorldPoint(screenPosition);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -5f);

    }

    // update
    private void Update()
    {

        loadData();

        // currentResolution starts at 0, so the first frame creates the points.
        if (currentResolution != resolution)
        {
            CreatePoints();
        }

        GetComponent<ParticleSystem>().SetParticles(points, points.Length);

        // Manager's value must be at least 1 after truncation, or the modulo throws.
        if (curFrame % updateFrequency == 0)
        {
            if (ShowGraph)
            {
                PointSize = .3f;
                panelBackground.SetActive(true);
            }
            else
            {
                PointSize = 0f;
                panelBackground.SetActive(false);
            }
            loadData();
            UpdatePoints();
        }

        curFrame++;
    }

    private void loadData()
    {
        // The cast truncates, so 50.9 becomes 50 and anything below 1 becomes 0.
        updateFrequency = (int)man.updateFrequency;
        numPerson = man.numPerson;
        switch (thisGraph)
        {
            case GraphOf.SUS:
                numInState = man.numSus;
                break;
            case GraphOf.LAT:
                numInState = man.numLat;
                break;
            case GraphOf.SICK:
                numInState = man.numSick;
                break;
            case GraphOf.IMMUNE:
                numInState = man.numImmune;
                break;
            // Falls back to the sick count for any value outside the four states.
            default:
                numInState = man.numSick;
                break;
        }
    }
    
    //reverse show status
    public void ChangeDisplay()
    {
        ShowGraph = !ShowGraph;
    }

    //hard code shows
    public void SetDisplay(bool b)
    {
        ShowGraph = b;
    }
}
