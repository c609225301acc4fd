/*
 * Holds per-vertex colors and transparency for the object named in colorer.
 */
using System;
using UnityEngine;

namespace Valkyrie.VPaint
{
	[Serializable]
	public class VPaintVertexData
	{
		/// <summary>
		/// Views colorer as an IVPaintIdentifier. Setting a value that is not a Unity Object stores
		/// null.
		/// </summary>
		public IVPaintIdentifier identifier
		{
			get
			{
				return this.colorer as IVPaintIdentifier;
			}
			set
			{
				this.colorer = (value as UnityEngine.Object);
			}
		}

		public UnityEngine.Object colorer;

		/// <summary>
		/// Another view of the same colorer field, so setting it replaces the identifier as well.
		/// </summary>
		public VPaintObject vpaintObject
		{
			get
			{
				return this.colorer as VPaintObject;
			}
			set
			{
				this.colorer = value;
			}
		}

		/// <summary>
		/// Copies the arrays element by element, but colorer refers to the same object as in the
		/// original.
		/// </summary>
		public VPaintVertexData Clone()
		{
			VPaintVertexData clone = new VPaintVertexData();
			clone.colorer = this.colorer;
			clone.colors = new Color[this.colors.Length];
			// Sized from colors, so transparency must have at least as many entries as colors, or
			// the copy loop throws.
			clone.transparency = new float[this.colors.Length];
			for (int i = 0; i < this.colors.Length; i++)
			{
				clone.colors[i] = this.colors[i];
				clone.transparency[i] = this.transparency[i];
			}
			return clone;
		}

		public Color[] colors;

		public float[] transparency;
	}
}
