using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Video tab's display settings: the display's sizes, the selected one and the mode last
/// applied.
/// </summary>
public class ResolutionController : MonoBehaviour
{
    public enum DisplayModes { Windowed, Borderless, Fullscreen }

    // One entry per size, smallest first.
    public Resolution[] SortedResolutions;

    // The selected entry of SortedResolutions; -1 when the screen size is not in it.
    public int CurrentResolutionIndex { get; set; }

    public DisplayModes CurrentDisplayMode;

    void Awake()
    {
        List<Resolution> sizes = new List<Resolution>();
        foreach (Resolution resolution in Screen.resolutions)
        {
            if (!sizes.Exists(size => size.width == resolution.width && size.height == resolution.height))
            {
                sizes.Add(resolution);
            }
        }
        sizes.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
        SortedResolutions = sizes.ToArray();
        CurrentResolutionIndex = sizes.FindIndex(size => size.width == Screen.width && size.height == Screen.height);
        CurrentDisplayMode = Screen.fullScreen ? DisplayModes.Fullscreen : DisplayModes.Windowed;
    }

    /// <summary>
    /// Applies the selected size (the first one when none is selected, as the menu shows) and mode.
    /// </summary>
    public void ChangeResolutionAndDisplaymode(DisplayModes mode)
    {
        Resolution size = SortedResolutions[Mathf.Max(CurrentResolutionIndex, 0)];
        Screen.SetResolution(size.width, size.height, mode == DisplayModes.Fullscreen);
        CurrentDisplayMode = mode;
    }
}
