// Stand-in for Unity's Matrix4x4 (not Unity): 4x4 transform matrix (TRS, inverse, point/vector products).
namespace UnityEngine
{
	/// <summary>
	/// ToString is not overridden, so it gives the type name, unlike Unity, which prints the four
	/// rows of entries; no == operator is declared either, so matrices compare only through Equals.
	/// </summary>
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;


		float[] Get() { return new[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 }; }

		static Matrix4x4 From(float[] a)
		{
			return new Matrix4x4 { m00 = a[0], m01 = a[1], m02 = a[2], m03 = a[3], m10 = a[4], m11 = a[5], m12 = a[6], m13 = a[7],
				m20 = a[8], m21 = a[9], m22 = a[10], m23 = a[11], m30 = a[12], m31 = a[13], m32 = a[14], m33 = a[15] };
		}

		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0f, 0f), y = q * new Vector3(0f, s.y, 0f), z = q * new Vector3(0f, 0f, s.z);
			return From(new[] { x.x, y.x, z.x, pos.x, x.y, y.y, z.y, pos.y, x.z, y.z, z.z, pos.z, 0f, 0f, 0f, 1f });
		}

		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan elimination with partial pivoting; a singular matrix gives zero, as in Unity.
				float[] m = Get(), r = identity.Get();
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int i = c + 1; i < 4; i++) if (System.Math.Abs(m[i * 4 + c]) > System.Math.Abs(m[p * 4 + c])) p = i;
					if (System.Math.Abs(m[p * 4 + c]) < 1e-12f) return new Matrix4x4();
					for (int k = 0; k < 4; k++)
					{
						float t = m[c * 4 + k]; m[c * 4 + k] = m[p * 4 + k]; m[p * 4 + k] = t;
						t = r[c * 4 + k]; r[c * 4 + k] = r[p * 4 + k]; r[p * 4 + k] = t;
					}
					float d = m[c * 4 + c];
					for (int k = 0; k < 4; k++) { m[c * 4 + k] /= d; r[c * 4 + k] /= d; }
					for (int i = 0; i < 4; i++)
					{
						if (i == c) continue;
						float f = m[i * 4 + c];
						for (int k = 0; k < 4; k++) { m[i * 4 + k] -= f * m[c * 4 + k]; r[i * 4 + k] -= f * r[c * 4 + k]; }
					}
				}
				return From(r);
			}
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
			return MultiplyPoint3x4(v) / w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 v) { return MultiplyVector(v) + new Vector3(m03, m13, m23); }

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[] x = a.Get(), y = b.Get(), r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++) r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
			return From(r);
		}
	}
}
