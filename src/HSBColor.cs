using System;
using UnityEngine;

/// <summary>
/// A colour as hue, saturation and brightness (all 0 to 1) and alpha. A struct, so a copy can be
/// shifted without changing the original.
/// </summary>
[Serializable]
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(Color color)
    {
        this = FromColor(color);
    }

    public static HSBColor FromColor(Color color)
    {
        HSBColor ret = new HSBColor();
        ret.a = color.a;
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float delta = max - min;
        ret.b = max;
        ret.s = max > 0f ? delta / max : 0f;
        if (delta > 0f)
        {
            float sector;
            if (max == color.r) sector = (color.g - color.b) / delta;
            else if (max == color.g) sector = 2f + (color.b - color.r) / delta;
            else sector = 4f + (color.r - color.g) / delta;
            ret.h = Mathf.Repeat(sector / 6f, 1f);
        }
        return ret;
    }

    // Hue wraps around; saturation and brightness shifted past their range are clamped.
    public Color ToColor()
    {
        float hue = Mathf.Repeat(h, 1f) * 6f;
        float sat = Mathf.Clamp01(s);
        float bri = Mathf.Clamp01(b);
        int sector = Mathf.FloorToInt(hue);
        float f = hue - sector;
        float p = bri * (1f - sat);
        float q = bri * (1f - sat * f);
        float t = bri * (1f - sat * (1f - f));
        switch (sector % 6)
        {
            case 0: return new Color(bri, t, p, a);
            case 1: return new Color(q, bri, p, a);
            case 2: return new Color(p, bri, t, a);
            case 3: return new Color(p, q, bri, a);
            case 4: return new Color(t, p, bri, a);
            default: return new Color(bri, p, q, a);
        }
    }
}
