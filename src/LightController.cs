using UnityEngine;

/// <summary>
/// Sits on each truck. Drives the truck's indicators and headlights with their HUD images, and
/// plays the truck's own sounds.
/// </summary>
public class LightController : MonoBehaviour
{
    // Handed over by GameControllerScript.instPlayer when the truck is spawned.
    public GameObject LeftIndImage, RightIndImage, DoubleIndImage, FullLightsImage;
    public AudioSource reverseSound, brakeSound, wiperSound, hornSound, radioChatter;
    public bool isLightOn;
    // Headlight mode as the dial angle: 0 off, then 270 and 180, in the order RotateLight
    // highlights them.
    public float RotValue;
    // 0 none, 1 left, 2 right, 3 hazard.
    private int indicator;

    public void leftIndOn() { SwitchIndicator(1); }
    public void rightIndOn() { SwitchIndicator(2); }
    public void doubleIndicators() { SwitchIndicator(3); }

    // Pressing the indicator that is on switches it off; any other replaces it.
    void SwitchIndicator(int which)
    {
        indicator = indicator == which ? 0 : which;
        LeftIndImage.SetActive(indicator == 1);
        RightIndImage.SetActive(indicator == 2);
        DoubleIndImage.SetActive(indicator == 3);
    }

    public void frontLightsToggle()
    {
        RotValue = RotValue == 0 ? 270 : RotValue == 270 ? 180 : 0;
        isLightOn = RotValue != 0;
        FullLightsImage.SetActive(isLightOn);
    }

    public void playReverseSound() { reverseSound.Play(); }
    public void playBrakeSound() { brakeSound.Play(); }
    public void playWiperSound() { wiperSound.Play(); }
    public void playHornSound() { hornSound.Play(); }
    public void playRadioChatter() { radioChatter.Play(); }
}
