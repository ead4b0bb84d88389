using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start menu and in-game panels. Escape switches between them once the simulation has begun.
/// </summary>
public class StartMenuManager : MonoBehaviour
{

    public GameObject menu;     // start menu
    public GameObject presetMenu, optionsMenu;  // show by id
    public GameObject rebirthButton;    // special
    public GameObject presetToggleParent, optionsToggleParent, graphToggleParent; // switch between dropdowns for !click state
    public Toggle presetToggle, optionsToggle;

    public Manager manager; // take the presets
    public Grapher graphSystem; // display graphs or not

    public bool start = true; // these last
    private bool isShowing = true;

    // Update is called once per frame
    void Update()
    {
        // escape companion option
        if (!start && Input.GetKeyDown("escape")){
            manager.showOptions = !manager.showOptions;
            isShowing = !isShowing;
            menu.SetActive(isShowing);
            presetToggleParent.SetActive(!isShowing);
            optionsToggleParent.SetActive(!isShowing);
            presetMenu.SetActive(presetToggle.isOn && !isShowing);
            optionsMenu.SetActive(optionsToggle.isOn && !isShowing);
            rebirthButton.SetActive(optionsToggle.isOn && !isShowing);
            graphToggleParent.SetActive(!isShowing);
            // Every escape flips the graph as well.
            graphSystem.ChangeDisplay();
        }
    }

        // Start is called before the first frame update
    void Start()
    {
        presetToggleParent.SetActive(false);
        optionsToggleParent.SetActive(false);
        presetMenu.SetActive(false);
        optionsMenu.SetActive(false);
        rebirthButton.SetActive(false);
        graphToggleParent.SetActive(false);
        // Everything but the start menu is hidden until the first press.
        manager.showOptions = false;
    }

    // first press is the most important one
    public void InitialStart(){
        start = false;
        manager.showOptions = optionsToggle.isOn;
        // isShowing starts true, so the first press hides the menu and shows the controls.
        isShowing = !isShowing;
        menu.SetActive(isShowing);
        presetToggleParent.SetActive(!isShowing);
        presetMenu.SetActive(presetToggle.isOn);
        optionsMenu.SetActive(optionsToggle.isOn);
        rebirthButton.SetActive(optionsToggle.isOn);
        optionsToggleParent.SetActive(!isShowing);
        graphToggleParent.SetActive(!isShowing); // must activate this

        // Turning demo off stops Manager from seeding new cases. ReBirthAll then re-rolls every
        // person with the current settings.
        manager.demo = false; // surpass demo
        manager.ReBirthAll(); // rebirth starting
    }


    // preset selection on click
    public void setPreset(int i){
        // Re-rolling right after the preset applies its vacRate to the whole population at once.
        manager.SettingsAsPreset(i);
        manager.ReBirthAll();
    }


}
