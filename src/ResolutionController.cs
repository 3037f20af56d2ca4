using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Video tab's display settings: the display's sizes, the selected one and the mode last
/// applied.
/// </summary>
public class ResolutionController : MonoBehaviour
{
    public enum DisplayModes { Windowed, Borderless, Fullscreen }

    // The mode last applied in this run, kept while the menu is loaded again; null until one is.
    public static DisplayModes? appliedDisplayMode;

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
            // Inserted in order of width, then height; a size already listed is skipped.
            int index = 0;
            while (index < sizes.Count && (sizes[index].width < resolution.width
                || (sizes[index].width == resolution.width && sizes[index].height < resolution.height)))
            {
                index++;
            }
            if (index == sizes.Count || sizes[index].width != resolution.width || sizes[index].height != resolution.height)
            {
                sizes.Insert(index, resolution);
            }
        }
        SortedResolutions = sizes.ToArray();
        CurrentResolutionIndex = -1;
        for (int i = 0; i < SortedResolutions.Length; i++)
        {
            if (SortedResolutions[i].width == Screen.width && SortedResolutions[i].height == Screen.height)
            {
                CurrentResolutionIndex = i;
            }
        }
        CurrentDisplayMode = Screen.fullScreen ? DisplayModes.Fullscreen : DisplayModes.Windowed;
        if (appliedDisplayMode.HasValue)
        {
            CurrentDisplayMode = appliedDisplayMode.Value;
        }
    }

    /// <summary>
    /// Applies the selected size (the first one when none is selected, as the menu shows) and mode.
    /// </summary>
    public void ChangeResolutionAndDisplaymode(DisplayModes mode)
    {
        Resolution size = SortedResolutions[Mathf.Max(CurrentResolutionIndex, 0)];
        Screen.SetResolution(size.width, size.height, mode == DisplayModes.Fullscreen);
        CurrentDisplayMode = mode;
        appliedDisplayMode = mode;
    }
}
