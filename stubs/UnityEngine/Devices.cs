// Stand-in for UnityEngine (engine, not rebuilt): textures (pixels kept, PNG/JPG via StbImage), microphone, webcam, gyroscope, AndroidJNI.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int mWidth;
		internal int mHeight;

		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color32[] mPixels;

		public TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			mWidth = width;
			mHeight = height;
			this.format = format;
			mPixels = new Color32[width * height];
		}

		public void Apply()
		{
		}

		// The stand-in screen is blank: black, opaque.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color32 black = new Color32(0, 0, 0, 255);
			for (int y = Math.Max(0, destY); y < Math.Min(mHeight, destY + (int)source.height); y++)
			{
				for (int x = Math.Max(0, destX); x < Math.Min(mWidth, destX + (int)source.width); x++)
				{
					mPixels[y * mWidth + x] = black;
				}
			}
		}

		// Unity rows run bottom-up, image files top-down.
		byte[] Rgba()
		{
			byte[] data = new byte[mWidth * mHeight * 4];
			for (int y = 0; y < mHeight; y++)
			{
				for (int x = 0; x < mWidth; x++)
				{
					Color32 c = mPixels[(mHeight - 1 - y) * mWidth + x];
					int i = (y * mWidth + x) * 4;
					data[i] = c.r;
					data[i + 1] = c.g;
					data[i + 2] = c.b;
					data[i + 3] = c.a;
				}
			}
			return data;
		}

		public byte[] EncodeToPNG()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WritePng(Rgba(), mWidth, mHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}

		public byte[] EncodeToJPG(int quality)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WriteJpg(Rgba(), mWidth, mHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
				return ms.ToArray();
			}
		}

		public byte[] EncodeToJPG()
		{
			return EncodeToJPG(75);
		}

		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			mWidth = image.Width;
			mHeight = image.Height;
			mPixels = new Color32[mWidth * mHeight];
			for (int y = 0; y < mHeight; y++)
			{
				for (int x = 0; x < mWidth; x++)
				{
					int i = (y * mWidth + x) * 4;
					mPixels[(mHeight - 1 - y) * mWidth + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
				}
			}
			return true;
		}
	}

	public struct WebCamDevice
	{
		internal string mName;

		public string name { get { return mName; } }
	}

	// The device's cameras: a back and a front camera; the feed is blank.
	public class WebCamTexture : Texture
	{
		bool mPlaying;

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			mName = deviceName;
			mWidth = requestedWidth;
			mHeight = requestedHeight;
		}

		public static WebCamDevice[] devices
		{
			get
			{
				return new WebCamDevice[]
				{
					new WebCamDevice { mName = "Camera 0" },
					new WebCamDevice { mName = "Camera 1" }
				};
			}
		}

		public bool isPlaying { get { return mPlaying; } }
		public int videoRotationAngle { get { return 0; } }

		public void Play() { mPlaying = true; }
	}

	public class Gyroscope
	{
		public bool enabled;

		public Quaternion attitude { get { return Quaternion.identity; } }
	}

	public sealed class AudioClip : Object
	{
		internal float mLength;

		public float length { get { return mLength; } }
	}

	// One microphone; Start gives a clip of the length asked for.
	public static class Microphone
	{
		public static string[] devices { get { return new string[] { "Microphone" }; } }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			return new AudioClip { mName = deviceName, mLength = lengthSec };
		}

		public static void End(string deviceName)
		{
		}
	}

	// Reads only android.os.Build$VERSION.SDK_INT (Android 8.0, level 26).
	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name)
		{
			return name == "android.os.Build$VERSION" ? (IntPtr)1 : IntPtr.Zero;
		}

		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
		{
			return clazz == (IntPtr)1 && name == "SDK_INT" ? (IntPtr)1 : IntPtr.Zero;
		}

		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
		{
			return fieldID == (IntPtr)1 ? 26 : 0;
		}
	}
}
