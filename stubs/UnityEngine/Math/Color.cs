// Stand-in for UnityEngine's Color (float RGBA) and Color32 (byte RGBA), with named colours, HSV conversion and operators.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

		public static Color Lerp(Color a, Color b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Color LerpUnclamped(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }

		public static Color HSVToRGB(float H, float S, float V) { return HSVToRGB(H, S, V, true); }

		public static Color HSVToRGB(float H, float S, float V, bool hdr)
		{
			Color c = new Color(V, V, V, 1f);
			if (S != 0f)
			{
				float h6 = H * 6f;
				int sector = (int)Math.Floor(h6);
				float f = h6 - sector;
				float p = V * (1f - S), q = V * (1f - S * f), t = V * (1f - S * (1f - f));
				switch (((sector % 6) + 6) % 6)
				{
					case 0: c = new Color(V, t, p); break;
					case 1: c = new Color(q, V, p); break;
					case 2: c = new Color(p, V, t); break;
					case 3: c = new Color(p, q, V); break;
					case 4: c = new Color(t, p, V); break;
					default: c = new Color(V, p, q); break;
				}
			}
			if (!hdr) { c.r = Mathf.Clamp01(c.r); c.g = Mathf.Clamp01(c.g); c.b = Mathf.Clamp01(c.b); }
			return c;
		}

		public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
		{
			float max = Mathf.Max(rgb.r, Mathf.Max(rgb.g, rgb.b)), min = Mathf.Min(rgb.r, Mathf.Min(rgb.g, rgb.b));
			float delta = max - min;
			V = max;
			S = max > 0f ? delta / max : 0f;
			if (delta <= 0f) { H = 0f; return; }
			float h;
			if (max == rgb.r) h = (rgb.g - rgb.b) / delta;
			else if (max == rgb.g) h = 2f + (rgb.b - rgb.r) / delta;
			else h = 4f + (rgb.r - rgb.g) / delta;
			h /= 6f;
			if (h < 0f) h += 1f;
			H = h;
		}

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator *(float f, Color a) { return a * f; }
		public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }
		public static bool operator ==(Color a, Color b) { return (Vector4)a == (Vector4)b; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

		/// <summary>
		/// Compares channels with ==, so a colour holding NaN is not equal to itself here, unlike
		/// Unity, whose Color.Equals uses float.Equals per channel, where NaN equals NaN.
		/// </summary>
		public bool Equals(Color o) { return r == o.r && g == o.g && b == o.b && a == o.a; }
		public override bool Equals(object other) { return other is Color c && Equals(c); }
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	[Serializable]
	public struct Color32 : IEquatable<Color32>
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
		public static implicit operator Color32(Color c) { return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a)); }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		public bool Equals(Color32 o) { return r == o.r && g == o.g && b == o.b && a == o.a; }
		public override bool Equals(object other) { return other is Color32 c && Equals(c); }
		public override int GetHashCode() { return (r << 24) | (g << 16) | (b << 8) | a; }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}
}
