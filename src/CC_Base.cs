/*
 * Base of the colour effects: makes the effect's material from its shader once, on first use, and
 * tells whether the project renders in linear colour space, which some effects' shader passes and
 * defaults depend on.
 */
using UnityEngine;

public class CC_Base : MonoBehaviour {
	public Shader shader;
	Material _material;

	public static bool IsLinear {
		get { return QualitySettings.activeColorSpace == ColorSpace.Linear; }
	}

	public Material material {
		get {
			if (_material == null)
				_material = new Material(shader);
			return _material;
		}
	}
}
