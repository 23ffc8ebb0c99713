/*
 * Stores references set in the Unity Inspector (a sprite, materials, GameObjects, colors, an enum
 * value and flags) and defines no methods, so any behaviour comes from code that reads these
 * public fields.
 */
using UnityEngine;

public class SkinInfo : MonoBehaviour
{
	public Sprite icon;
	public Material mat1;
	public Material mat2;
	public Material mat3;
	public GameObject ball1;
	public GameObject ball2;
	public GameObject ball3;
	public GameObject jumpbox1;
	public GameObject jumpbox2;
	public GameObject jumpbox3;
	public GameObject combo1;
	public GameObject combo2;
	public GameObject combo3;
	public GameObject comboLR;
	public GameObject ballLR;
	public GameObject playerBall;
	public GameObject playerBall_Green;
	public GameObject playerBall_Yellow;
	public Material fxGlowMaterial1;
	public Material fxGlowMaterial2;
	public Material fxGlowMaterial3;
	public Material fxGlowParticleMaterial1;
	public Material fxGlowParticleMaterial2;
	public Material fxGlowParticleMaterial3;
	public Material fxSplashMat1;
	public Material fxSplashMat2;
	public Material fxSplashMat3;
	/// <summary>
	/// Colors left unassigned stay at default(Color), with all channels zero, which is transparent
	/// black.
	/// </summary>
	public Color bgColor1;
	public Color bgColor2;
	public Color bgColor3;
	public SkinType skinType;
	public bool isHiddenSkin;

	public Sprite minimapRed;
	public Sprite minimapGreen;
	public Sprite minimapYellow;

	/// <summary>
	/// This initializer only sets the starting value for newly added components; a value saved in a
	/// scene or prefab overrides it.
	/// </summary>
	public bool useRollSphere = true;
}
