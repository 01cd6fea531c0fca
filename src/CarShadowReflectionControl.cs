/*
 * Fades a car's material colors to a darker or restored value over three frames.
 * MultipleRendersColor queues three timed colors per material: a quarter step, a half step and the
 * full target. Update applies each one when its frame count reaches zero. MemoryColors records a
 * material's color the first time a multiplier other than 1 is used, and a multiplier of exactly 1
 * restores that recorded color.
 */
using UnityEngine;
using System.Collections.Generic;

public class DelayedColor
{
	public MeshRenderer Render;
	public Color Color;
	/// <summary>
	/// FrameCount is the number of Update calls before Color is applied.
	/// </summary>
	public int MaterialIndex, FrameCount;

	public DelayedColor(MeshRenderer _render, Color _color, int _frames, int _mat_index)
	{
		Render = _render;
		Color = _color;
		MaterialIndex = _mat_index;
		FrameCount = _frames;
	}
}

public class MemoryColor
{
	public MeshRenderer Render;
	public Color Color;
	public int MaterialIndex;

	public MemoryColor(MeshRenderer _render, int _mat_index)
	{
		Render = _render;
		MaterialIndex = _mat_index;
		// Captures the material's color at construction, before any darkening step is applied to
		// it.
		Color = Render.materials[_mat_index].color;
	}
}

public class CarShadowReflectionControl : MonoBehaviour
{
	public List<DelayedColor> DelayedColors;

	public List<MeshRenderer> Renders;
	public List<MemoryColor> MemoryColors;

	public void Init()
	{
		Renders = new List<MeshRenderer>();
		DelayedColors = new List<DelayedColor>();
		MemoryColors = new List<MemoryColor>();
		// Only direct children with a MeshRenderer are collected; deeper descendants and the root
		// object itself are skipped.
		FindChildMeshRenderers(transform);
	}

	public void FindChildMeshRenderers(Transform _tf)
	{
		for (int i = 0; i < _tf.childCount; i++)
		{
			MeshRenderer _renderer = _tf.GetChild(i).GetComponent<MeshRenderer>();
			if (_renderer != null)
			{
				Renders.Add(_renderer);
			}
		}
	}

	public void MultipleRendersColor(float _value)
	{
		for (int i = 0; i < Renders.Count; i++)
		{
			MeshRenderer _render = Renders[i];			
			for (int j = 0; j < _render.materials.Length; j++)
			{
				Material _mat = _render.materials[j];
				if (_mat.HasProperty("_Color"))
				{
					Color _start_color = _mat.color;
					Color _end_color = (_start_color * _value);
					// Only the first darkening of a renderer and material pair is remembered, so a
					// second darkening does not overwrite the original color.
					if (_value != 1)
					{
						if (MemoryColors.FindIndex((MemoryColor _c) =>
						{ return (_c.Render == _render && _c.MaterialIndex == j); }) == -1)
						{
							MemoryColors.Add(new MemoryColor(_render, j));
						}						
					}
					else
					{
						_end_color = MemoryColors.Find((MemoryColor _c) =>
						{ return (_c.Render == _render && _c.MaterialIndex == j); }).Color;
					}
					float _a = _mat.color.a;
					// Example with start 0.8, value 0.3: the end color is 0.24, so after 1 frame
					// the color is (0.24+2.4)/4 = 0.66, after 2 frames (0.24+0.8)/2 = 0.52, and
					// after 3 frames 0.24.
					Color[] _lerped_color = new Color[3]{_end_color,
					(_end_color + _start_color) / 2, 
					(_end_color + _start_color * 3) / 4 };
					// Keeps the material's current alpha, so only RGB is faded.
					for (int k = 0; k < 3; k++)
						_lerped_color[k].a = _a;
					DelayedColors.Add(new DelayedColor(_render, _lerped_color[0], 3, j));
					DelayedColors.Add(new DelayedColor(_render, _lerped_color[1], 2, j));
					DelayedColors.Add(new DelayedColor(_render, _lerped_color[2], 1, j));
				}
			}
		}
	}

	public void Update()
	{		
		for (int i = 0; i < DelayedColors.Count; i++)
		{
			DelayedColor delay = DelayedColors[i];
			// Entries are never removed; the count keeps going below zero, and the == 0 check lets
			// each entry fire only once.
			delay.FrameCount--;
			if (delay.FrameCount == 0)
			{
				Material _mat = delay.Render.materials[delay.MaterialIndex];
				_mat.color = delay.Color;
				delay.Render.materials[delay.MaterialIndex] = _mat;
			}
		}
	}
}
