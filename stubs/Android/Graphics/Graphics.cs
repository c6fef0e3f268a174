// Stand-in for Android.Graphics: colours, rectangles, a canvas that draws nothing, drawables that
// know their resource, and bitmaps that are blank PNGs of their size (no pixels are drawn here).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int _argb;

		public Color(int argb)
		{
			_argb = argb;
		}

		public Color(byte r, byte g, byte b, byte a = 255) : this((a << 24) | (r << 16) | (g << 8) | b)
		{
		}

		public byte A => (byte)(_argb >> 24);
		public byte R => (byte)(_argb >> 16);
		public byte G => (byte)(_argb >> 8);
		public byte B => (byte)_argb;

		public int ToArgb() => _argb;

		public static Color Argb(int alpha, int red, int green, int blue) => new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);

		public static implicit operator int(Color color) => color._argb;

		public static Color Transparent => new Color(0);
		public static Color White => new Color(unchecked((int)0xFFFFFFFF));
		public static Color Coral => new Color(unchecked((int)0xFFFF7F50));
		public static Color DodgerBlue => new Color(unchecked((int)0xFF1E90FF));
		public static Color LimeGreen => new Color(unchecked((int)0xFF32CD32));

		public override string ToString() => "#" + ((uint)_argb).ToString("X8");
	}

	public class Rect : Java.Lang.Object
	{
		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width() => Right - Left;
		public int Height() => Bottom - Top;
	}

	public class ColorFilter : Java.Lang.Object
	{
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		/// <summary>
		/// The mode is ignored and only the colour is kept, while Android blends with the given
		/// mode.
		/// </summary>
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
		{
			Color = color;
		}

		internal Color Color { get; }
	}

	public sealed class PorterDuff : Java.Lang.Object
	{
		public enum Mode
		{
			Clear,
			Src,
			Dst,
			SrcOver,
			SrcIn,
			Multiply
		}
	}

	public class Paint : Java.Lang.Object
	{
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas()
		{
		}

		public Canvas(Bitmap bitmap)
		{
		}

		/// <summary>
		/// Draws nothing, unlike Android, where this copies the source rectangle of the bitmap into
		/// the destination rectangle.
		/// </summary>
		public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
		{
		}
	}

	/// <summary>A bitmap of a size; it is blank, and compresses to a blank PNG of that size.</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }

		public int Height { get; }

		/// <summary>
		/// The config is ignored, and the bitmap holds a size but no pixels.
		/// </summary>
		public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

		/// <summary>
		/// Only the size of the source is copied, not its pixels, while Android copies the source's
		/// content.
		/// </summary>
		public static Bitmap CreateBitmap(Bitmap source) => new Bitmap(source.Width, source.Height);

		public void Recycle()
		{
		}

		/// <summary>
		/// Format and quality are ignored and a blank PNG is always written, with every pixel zero,
		/// whereas Android encodes the real pixels in the requested format.
		/// </summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			var png = BlankPng(Width, Height);
			stream.Write(png, 0, png.Length);
			return true;
		}

		static byte[] BlankPng(int width, int height)
		{
			var raw = new MemoryStream();
			for (var y = 0; y < height; y++)
			{
				raw.WriteByte(0);
				raw.Write(new byte[width * 4], 0, width * 4);
			}
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
				raw.WriteTo(z);
			var header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", idat.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			var buffer = new byte[12 + data.Length];
			WriteInt(buffer, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
			Array.Copy(data, 0, buffer, 8, data.Length);
			WriteInt(buffer, 8 + data.Length, (int)Crc(buffer, 4, 4 + data.Length));
			png.Write(buffer, 0, buffer.Length);
		}

		static uint Crc(byte[] data, int offset, int count)
		{
			var crc = 0xFFFFFFFFu;
			for (var i = offset; i < offset + count; i++)
			{
				crc ^= data[i];
				for (var k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc ^ 0xFFFFFFFFu;
		}

		public enum CompressFormat
		{
			Jpeg,
			Png,
			Webp
		}

		public enum Config
		{
			Alpha8,
			Rgb565,
			Argb4444,
			Argb8888
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		public Rect Bounds { get; set; } = new Rect();

		public abstract int Opacity { get; }

		public abstract void Draw(Canvas canvas);

		public abstract void SetAlpha(int alpha);

		public abstract void SetColorFilter(ColorFilter colorFilter);

		/// <summary>The colour filter the drawable is tinted with, if any.</summary>
		internal Color? Filter { get; private set; }

		public void SetColorFilter(Color color, PorterDuff.Mode mode)
		{
			Filter = color;
			SetColorFilter(new PorterDuffColorFilter(color, mode));
		}

		public void ClearColorFilter()
		{
			Filter = null;
			SetColorFilter(null);
		}

		/// <summary>How the screen print names the drawable.</summary>
		internal virtual string Describe() => GetType().Name;
	}

	/// <summary>A drawable resource (the app's placeholder PNGs), known by its resource name.</summary>
	public class BitmapDrawable : Drawable
	{
		internal BitmapDrawable(Resources resources, int id)
		{
			ResourceId = id;
			Name = resources.GetResourceEntryName(id);
		}

		internal int ResourceId { get; }

		internal string Name { get; }

		public override int Opacity => -3;

		public override void Draw(Canvas canvas)
		{
		}

		public override void SetAlpha(int alpha)
		{
		}

		public override void SetColorFilter(ColorFilter colorFilter)
		{
		}

		internal override string Describe() => Name;
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }

		/// <summary>
		/// Fixed whatever the colour's alpha, while Android's ColorDrawable derives its opacity
		/// from that alpha; SetAlpha and SetColorFilter below are ignored too.
		/// </summary>
		public override int Opacity => -1;

		public override void Draw(Canvas canvas)
		{
		}

		public override void SetAlpha(int alpha)
		{
		}

		public override void SetColorFilter(ColorFilter colorFilter)
		{
		}

		internal override string Describe() => Color.ToString();
	}
}
