/*
 * Shared colour constants: four RGBA colours with alpha from 0.85 to 0.95, plus one orange hex
 * string for rich-text markup. These are mutable static fields, so a change made anywhere is seen
 * by every reader.
 */
using UnityEngine;

//Static class for colors
public static class ColorKeys
{
    public static Color DeltaColor = new Color(0.1f, 0.1f, 0.9f, 0.85f);
    public static Color ReconColor = new Color(0.9f, 0.1f, 0.1f, 0.85f);
    public static Color MineColor = new Color(1f, 0.63f, 0.0f, 0.95f);
    public static Color SelectColor = new Color(0.9f, 0.5f, 0.0f, 0.95f);
    public static string MFPSOrange = "#FAA00F";
}
