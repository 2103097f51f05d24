// Stand-in for UnityEngine (engine, not rebuilt): textures (pixels kept, PNG/JPG via StbImage), microphone, webcam, gyroscope, AndroidJNI.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public TextureWrapMode wrapMode;
	}

	// Pixels as RGBA bytes, rows top-down as in image files.
	public class Texture2D : Texture
	{
		int mWidth;
		int mHeight;
		byte[] mRgba;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			mWidth = width;
			mHeight = height;
			mRgba = new byte[width * height * 4];
		}

		public void Apply()
		{
		}

		// The stand-in screen is blank: every pixel read is black, opaque (callers read the whole screen).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int i = 3; i < mRgba.Length; i += 4)
			{
				mRgba[i] = 255;
			}
		}

		public byte[] EncodeToPNG()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WritePng(mRgba, mWidth, mHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}

		public byte[] EncodeToJPG()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WriteJpg(mRgba, mWidth, mHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, 75);
				return ms.ToArray();
			}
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
			mRgba = image.Data;
			return true;
		}
	}

	public struct WebCamDevice
	{
		internal string mName;

		public string name { get { return mName; } }
	}

	// The device's cameras: a back and a front camera (the host may set fewer); the feed is blank.
	public class WebCamTexture : Texture
	{
		public static int HostCameraCount = 2;

		bool mPlaying;

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
		}

		public static WebCamDevice[] devices
		{
			get
			{
				WebCamDevice[] devices = new WebCamDevice[HostCameraCount];
				for (int i = 0; i < devices.Length; i++)
				{
					devices[i].mName = "Camera " + i;
				}
				return devices;
			}
		}

		public bool isPlaying { get { return mPlaying; } }

		public void Play() { mPlaying = true; }

		public void Stop() { mPlaying = false; }
	}

	public class Gyroscope
	{
		public bool enabled;

		public Quaternion attitude { get { return Quaternion.identity; } }
	}

	public sealed class AudioClip : Object
	{
	}

	// One microphone; Start gives a clip named after it.
	public static class Microphone
	{
		public static string[] devices { get { return new string[] { "Microphone" }; } }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			return new AudioClip { mName = deviceName };
		}

		public static void End(string deviceName)
		{
		}
	}

	// The device runs Android 8.0: the one static field read (android.os.Build$VERSION.SDK_INT) is 26.
	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name)
		{
			return IntPtr.Zero;
		}

		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
		{
			return IntPtr.Zero;
		}

		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
		{
			return 26;
		}
	}
}
