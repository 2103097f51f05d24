// Stand-in for UnityEngine (engine, not rebuilt): textures (pixels kept, PNG/JPG via StbImage), audio, microphone, webcam, gyroscope, AndroidJNI.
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
		public FilterMode filterMode = FilterMode.Bilinear;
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

		public Color GetPixel(int x, int y)
		{
			return mPixels[Math.Clamp(y, 0, mHeight - 1) * mWidth + Math.Clamp(x, 0, mWidth - 1)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < mWidth && y < mHeight)
			{
				mPixels[y * mWidth + x] = color;
			}
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])mPixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			Array.Copy(colors, mPixels, Math.Min(colors.Length, mPixels.Length));
		}

		public Color[] GetPixels()
		{
			return Array.ConvertAll(mPixels, c => (Color)c);
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels32(Array.ConvertAll(colors, c => (Color32)c));
		}

		public void Resize(int width, int height)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color32[width * height];
		}

		public void Apply()
		{
		}

		// The stand-in screen is blank: black, opaque.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					SetPixel(destX + x, destY + y, Color.black);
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
			Resize(image.Width, image.Height);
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
		internal bool mFront;

		public string name { get { return mName; } }
		public bool isFrontFacing { get { return mFront; } }
	}

	// The device's cameras: a back and a front camera; the feed is blank.
	public class WebCamTexture : Texture
	{
		bool mPlaying;

		public string deviceName;
		public int requestedWidth;
		public int requestedHeight;
		public float requestedFPS;

		public WebCamTexture()
		{
			mWidth = 640;
			mHeight = 480;
		}

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName;
			this.requestedWidth = requestedWidth;
			this.requestedHeight = requestedHeight;
			this.requestedFPS = requestedFPS;
			mWidth = requestedWidth;
			mHeight = requestedHeight;
		}

		public static WebCamDevice[] devices
		{
			get
			{
				return new WebCamDevice[]
				{
					new WebCamDevice { mName = "Camera 0", mFront = false },
					new WebCamDevice { mName = "Camera 1", mFront = true }
				};
			}
		}

		public bool isPlaying { get { return mPlaying; } }
		public int videoRotationAngle { get { return 0; } }
		public bool videoVerticallyMirrored { get { return false; } }
		public bool didUpdateThisFrame { get { return mPlaying; } }

		public void Play() { mPlaying = true; }
		public void Pause() { mPlaying = false; }
		public void Stop() { mPlaying = false; }
	}

	public class Gyroscope
	{
		public bool enabled;
		public float updateInterval = 0.1f;

		public Quaternion attitude { get { return Quaternion.identity; } }
		public Vector3 rotationRate { get { return Vector3.zero; } }
		public Vector3 gravity { get { return new Vector3(0, -1, 0); } }
	}

	public sealed class AudioClip : Object
	{
		internal float mLength;
		internal int mFrequency = 44100;
		internal int mChannels = 1;

		public float length { get { return mLength; } }
		public int frequency { get { return mFrequency; } }
		public int channels { get { return mChannels; } }
		public int samples { get { return (int)(mLength * mFrequency); } }
	}

	// Plays nothing: isPlaying lasts the clip's length at the pitch, on the frame clock.
	public class AudioSource : Behaviour
	{
		double mEnd = -1;

		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		public bool isPlaying { get { return mEnd >= 0 && (loop || Time.sTime < mEnd); } }

		public void Play()
		{
			mEnd = Time.sTime + (clip != null ? clip.length / Math.Max(0.01f, Math.Abs(pitch)) : 0);
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			mEnd = Math.Max(mEnd, Time.sTime + (clip != null ? clip.length / Math.Max(0.01f, Math.Abs(pitch)) : 0));
		}

		public void Stop()
		{
			mEnd = -1;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	// One microphone; Start gives a clip of the length asked for.
	public static class Microphone
	{
		static string sRecording;

		public static string[] devices { get { return new string[] { "Microphone" }; } }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			sRecording = deviceName;
			return new AudioClip { mName = "Microphone", mLength = lengthSec, mFrequency = frequency };
		}

		public static void End(string deviceName)
		{
			sRecording = null;
		}

		public static bool IsRecording(string deviceName)
		{
			return sRecording != null;
		}

		internal static void Reset()
		{
			sRecording = null;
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
