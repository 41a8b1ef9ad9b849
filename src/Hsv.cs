/*
 * Bundles hue, saturation and value as three floats, which the constructor sets together.
 */
using UnityEngine;
using System;

[Serializable]
public class Hsv {
    public float m_h;
    public float m_s;
    public float m_v;
	
	public Hsv(float _h, float _s, float _v) {
        m_h = _h;
        m_s = _s;
        m_v = _v;
    }
}
