/*
 * Mirrors the Manager's current settings onto the options panel every frame. Each value goes to
 * its text label and then to its slider, so the panel follows changes made by presets, slot loads
 * or anything else.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{

    public Manager gmMan;

    public Text vacRateText;
    public Slider vacRateSlider;

    public Text infRateText;
    public Slider infRateSlider;

    public Text latTimeText;
    public Slider latTimeSlider;

    public Text sickTimeText;
    public Slider sickTimeSlider;

    public Text reBirthText;
    public Slider reBirthSlider;

    public Text randDisText;
    public Slider randDisSlider;

    public Text desiredNumPersonText;
    public Slider desiredNumPersonSlider;

    public Text natDeathText;
    public Slider natDeathSlider;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Rates are shown as whole percentages, truncated. A vacRate of 0.8 shows as "80 %", and
        // 0.289 would show as 28.
        int vac = (int)(gmMan.vacRate * 100f);
        vacRateText.text = vac.ToString() + " %";

        int inf = (int)(gmMan.infectionChance * 100f);
        infRateText.text = inf.ToString() + "%";

        latTimeText.text = gmMan.latTime.ToString();

        sickTimeText.text = gmMan.sickTime.ToString();

        reBirthText.text = gmMan.reBirthChance.ToString();

        randDisText.text = gmMan.randDisChance.ToString();

        desiredNumPersonText.text = gmMan.desiredNumPerson.ToString();

        natDeathText.text = gmMan.natDeathChance.ToString();

        UpdateSliders();
    }

    // set the sliders
    public void UpdateSliders(){
        // Sliders take the raw values. Slider.value clamps to each slider's range, so a setting
        // outside that range shows at the nearest end.
        vacRateSlider.value = gmMan.vacRate;
        infRateSlider.value = gmMan.infectionChance;
        latTimeSlider.value = gmMan.latTime;
        sickTimeSlider.value = gmMan.sickTime;
        reBirthSlider.value = gmMan.reBirthChance;
        randDisSlider.value = gmMan.randDisChance;
        desiredNumPersonSlider.value = gmMan.desiredNumPerson;
        natDeathSlider.value = gmMan.natDeathChance;

    }

}
