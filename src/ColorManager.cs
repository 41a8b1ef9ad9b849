/*
 * Drives the game's colour scheme from a single hue index. The index advances as the player moves
 * along z and is reset to a random value whenever the world is rebuilt. A fractional index is
 * mapped to a palette slot and read through the ColorPicker on the same object. The resulting
 * colours are applied to the background sprites, the UI fog images, planet model shaders and orbit
 * colours. Only one instance is kept. Routines that read the palette first wait until ColorPicker
 * reports it is ready.
 */
using UnityEngine;
using System.Collections;

public class ColorManager : MonoBehaviour {

    /// <summary>
    /// Converts z distance into hue index. 240 units of z travel advance the index by one full
    /// palette cycle, so 60 units adds 0.25.
    /// </summary>
    public float m_distanceCoeff = 1f / (60f * 4f);
    /// <summary>
    /// Hue offset of the fog shade and second background from the main background. 1/12 of a cycle
    /// is 6 slots of a 72-slot palette.
    /// </summary>
    public float m_2ndBackgroundOffset = 1f / 12f;
	public static ColorManager Instance;
    /// <summary>
    /// Hue position. Only its fractional part is used when a colour is picked, so it can grow past
    /// 1 without being wrapped here.
    /// </summary>
    public float m_currentIndex = 0;

    public int m_orbitLightColorFamilyIndex = 3;
    public float m_orbitLightColorOffset = 0;

    public int m_orbitDarkColorFamilyIndex = 1;
    public float m_orbitDarkColorOffset = 0;

    public float m_sideColorCoeff = 0.85f;

    public float m_planetXColorOffset = 0;
    public int m_planetXColorFamilyIndex = 0;

    public float m_planetYColorOffset = 0;
    public int m_planetYColorFamilyIndex = 0;

    public float m_planetZColorOffset = 0f;
    public int m_planetZColorFamilyIndex = 0;

	public int m_paletteSize;
	/// <summary>
	/// The first instance becomes the shared Instance and caches the palette size. Any later copy
	/// destroys its own GameObject.
	/// </summary>
	void Awake () {
		if (Instance == null) {
			Instance = this;
            StartCoroutine(Init());
		} else {
			Destroy(gameObject);
		} 
	}

	/// <summary>
	/// Until this finishes, m_paletteSize stays 0 and ConvertIndex falls back to 72 slots.
	/// </summary>
	IEnumerator Init() {
		yield return StartCoroutine(WaitForColorPicker());
       m_paletteSize = GetComponent<ColorPicker>().m_myColorPallet.Count;
    }

	IEnumerator WaitForColorPicker() 
	{
		// Polls once per frame until a ColorPicker component exists on this object and has set
		// m_ready.
		while (!GetComponent<ColorPicker>() || !GetComponent<ColorPicker>().m_ready) {
			yield return null;
		}
	}


	/// <summary>
	/// Shifts an index by half a cycle, so 0.8 becomes 0.3. C# % keeps the sign, so -0.25 becomes
	/// 0.25.
	/// </summary>
	public float ComplementarIndex(float _index)
	{
		_index = _index % 1;
		_index += 0.5f;
		_index = _index % 1;
				return(_index);
	}
    /// <summary>
    /// Scales an index in [0,1) to a palette slot by truncation, so 0.3 with 72 slots gives 21. The
    /// result is clamped between 0 and size.
    /// </summary>
    public int ConvertIndex(float _index)
    {
		int size = m_paletteSize;
		if (size == 0)
		{
			size = 72;
		}
        int hue = (int)(_index * size); //0 72
        if (hue > size)
        {
            hue = size;
        }
        else if (hue < 0)
        {
            hue = 0;
        }
        return hue;
    }

    public Color GetColor(float _index,int _familyIndex = 0)
    {
        // Wraps the index to its fractional part, so 1.3 becomes 0.3. A negative index stays
        // negative here, and ConvertIndex clamps it to slot 0.
        _index = _index % 1;
        int intIndex = ConvertIndex(_index);
        return GetComponent<ColorPicker>().GetNextColor(intIndex,_familyIndex);
    }

    void IncrementIndex(float _distance = 1f)
    {
        m_currentIndex += _distance * m_distanceCoeff;
    }
		
	/// <summary>
	/// The main background uses family 4 at the current index. The fog shade uses family 3, shifted
	/// by m_2ndBackgroundOffset. Both UI images receive the fog shade, and the main colour is also
	/// stored in GameInstance.
	/// </summary>
	IEnumerator RoutineBackgroundColor()
	{
       yield return StartCoroutine(WaitForColorPicker());
        BackgroundManager bm = BackgroundManager.Instance;
        Color backgroundColor = GetColor(m_currentIndex, 4);

        Color fogShade = GetColor(m_currentIndex + m_2ndBackgroundOffset, 3);

		if (GameUIManager.Instance != null) {
			GameUIManager.Instance.m_unicolor.GetComponent<UnityEngine.UI.Image>().color = fogShade;
			GameUIManager.Instance.m_fogShade.GetComponent<UnityEngine.UI.Image>().color = fogShade;
		}
		if (bm)
		{
			bm.m_background1.GetComponent<SpriteRenderer>().color = backgroundColor;
			bm.m_background2.GetComponent<SpriteRenderer>().color = fogShade;
		}
        GameInstance.BackgroundColor = backgroundColor;
    }

	void UpdateColor() 
	{
		StartCoroutine (RoutineBackgroundColor());
	}

    
    public void ColorPlanet(GameObject _planet)
    {

        if (_planet != null)
        {
            StartCoroutine(RoutineColorPlanet(_planet));
        }
        else
        {
            Debug.Log("[UNABLE] _planet : " + _planet + " -> No Color Planet");
        }
    }

    IEnumerator RoutineColorPlanet(GameObject _planet)
    {
        yield return new WaitUntil(()=>PlayerManager.Instance!=null);
        yield return StartCoroutine(WaitForColorPicker());
        if (_planet != null)
        {
            // The planet's hue is the current index advanced by the planet's z distance ahead of
            // the player. That is the background hue the player will have on reaching that z.
            float distPlan = _planet.transform.position[2] - PlayerManager.Instance.transform.position[2];
            float index = m_currentIndex + distPlan * m_distanceCoeff;
            // Model colours are set before the orbits are drawn and before the planet is
            // activated.
            ColorPlanetModel(_planet);
                _planet.GetComponent<PlanetScript>().DrawAllOrbits(index);
            _planet.SetActive(true);
        }
    }

    /// <summary>
    /// Each shader axis colour uses its own offset and family from the inspector fields. Nothing is
    /// set if the planet has no current model.
    /// </summary>
    public void ColorPlanetModel(GameObject _planet)
    {
        float dpos = _planet.transform.position[2] - PlayerManager.Instance.transform.position[2];
        float index = m_currentIndex + dpos * m_distanceCoeff;
        Color xColor = GetColor(index + m_planetXColorOffset, m_planetXColorFamilyIndex);
        Color yColor = GetColor(index + m_planetYColorOffset, m_planetYColorFamilyIndex);
        Color zColor = GetColor(index + m_planetZColorOffset, m_planetZColorFamilyIndex);
        if (_planet.GetComponent<PlanetScript>().m_currModel != null)
        {
            _planet.GetComponent<PlanetScript>().m_currModel.GetComponent<Renderer>().material.SetColor("_Xcolor", xColor);
            _planet.GetComponent<PlanetScript>().m_currModel.GetComponent<Renderer>().material.SetColor("_Ycolor", yColor);
            _planet.GetComponent<PlanetScript>().m_currModel.GetComponent<Renderer>().material.SetColor("_Zcolor", zColor);
        }
    }

    /// <summary>
    /// Returns the light colour at element 0 and the dark colour at element 1.
    /// </summary>
    public Color32[] GetOrbitColors(float _index)
    {
        Color32 lightColor = GetColor(_index + m_orbitLightColorOffset,m_orbitLightColorFamilyIndex);
        Color32 darkColor = GetColor(_index + m_orbitDarkColorOffset,m_orbitDarkColorFamilyIndex);
        return new Color32[] {lightColor,darkColor};
    }


    void ResetColors()
    {
        // Picks a random starting hue, so each recreated world begins at a different point of the
        // palette.
        m_currentIndex = Random.Range(0f,1f);
        UpdateColor();
    }

    public void OnPlayerMoved(float _zDistance)
    {
        IncrementIndex(_zDistance);
        UpdateColor();
    }

    public void OnRecreateWorld()
    {
        ResetColors();
    }
}
