/*
 * Each frame sets the material's _GlowColorMult to a colour swinging between colorA and colorB,
 * completing one round trip every 2/speed seconds.
 */
using UnityEngine;

public class GlowColorAnimation : MonoBehaviour 
{
	public Color colorA;
	public Color colorB;
	public float speed;
	public Material glowMaterial;
	
	// Update is called once per frame
	void Update () 
	{
		Color color = Color.Lerp(colorA, colorB, Mathf.PingPong(Time.time * speed, 1f));

		glowMaterial.SetColor("_GlowColorMult", color);
	}
}
