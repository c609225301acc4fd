/*
 * Holds cached vertex positions for one VPaint object.
 */
using System;
using UnityEngine;

namespace Valkyrie.VPaint
{
	[Serializable]
	public class VPaintVertexCache
	{
		/// <summary>
		/// Stored as a Unity Object so it can be serialized.
		/// </summary>
		public UnityEngine.Object obj;

		public VPaintObject vpaintObject
		{
			get
			{
				// Returns null when obj is not a VPaintObject.
				return this.obj as VPaintObject;
			}
			set
			{
				this.obj = value;
			}
		}

		public Vector3[] vertices;
	}
}
