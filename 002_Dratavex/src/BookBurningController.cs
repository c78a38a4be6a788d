/*
 * Holds tunable floats for a book-burning shader, each tagged ShaderProperty. Four are clamped to
 * 0–1 in the Inspector and glowBrightness to 0–5, alongside a material and an int id.
 */
using UnityEngine;

public class BookBurningController : AutoMPBLowFps
{
	public Material _material;

	public int _timeId;

	[ShaderProperty]
	[Range(0.0f, 1f)]
	public float burnTime;

	[ShaderProperty]
	[Range(0.0f, 1f)]
	public float burnRange;

	[ShaderProperty]
	[Range(0.0f, 1f)]
	public float burnCloudNoise;

	[ShaderProperty]
	[Range(0.0f, 5f)]
	public float glowBrightness;

	[ShaderProperty]
	[Range(0.0f, 1f)]
	public float flameScrollRate;

	[ShaderProperty]
	public float flameWarpRate;

	[ShaderProperty]
	public float flameWarpAmount;

	[ShaderProperty]
	public float clampedGameTime;
}
