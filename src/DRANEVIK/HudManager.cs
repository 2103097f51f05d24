/*
 * An AR-style HUD that streams a device camera into camMaterial and turns on the gyroscope through
 * GyroManager. Each frame, the gyro attitude with an orientation fix rotates dummyObject. Its
 * clamped pitch tilts cubeTrans2, and cubeTrans eases toward facing the main camera. OnDestroy
 * stops both.
 */
using UnityEngine;

namespace DRANEVIK
{
    public class HudManager : MonoBehaviour
    {
        public GameObject go;
        public GameObject go1;
        public GameObject windowPrefab;
        public GameObject itemPrefab;
        public Material camMaterial;
        bool mPlace;
        WebCamTexture wct;
        public Transform buttonTrans;

        public UILabel label1, label2, label3;

        public Transform cubeTrans, cubeTrans2;
        public Transform mainCam;

        Gyroscope gyo1;
        Vector3 cubeRot = new Vector3();
        bool gyoBool = false;
        bool first;

        Quaternion rotFix = Quaternion.identity;

        public GameObject dummyParent;
        public GameObject dummyObject;

        GyroManager mGyroMan;

        void Start()
        {
            mGyroMan = SingletonComponent<Manager>.Instance.gyroMan;

            WebCamDevice[] devices = WebCamTexture.devices;
            // Takes the second camera, or the only one; a device with no camera has no feed.
            if (devices.Length > 0)
            {
                // Requests a 400x300 feed at 12 fps.
                wct = new WebCamTexture(devices[devices.Length > 1 ? 1 : 0].name, 400, 300, 12);
                camMaterial.mainTexture = wct;
                wct.Play();
            }
            mGyroMan.Activate(true);

            first = true;

            if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                // The parent's base rotation and rotFix depend on orientation at start; other
                // orientations keep the defaults (rotFix no turn).
                dummyParent.transform.eulerAngles = new Vector3(90, 90, 0);
            }
            else if (Screen.orientation == ScreenOrientation.Portrait)
            {
                dummyParent.transform.eulerAngles = new Vector3(90, 180, 0);
            }

            if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                // The first quaternion is a 90° turn about Z, and the one below is 180° about Z.
                rotFix = new Quaternion(0, 0, 0.7071f, 0.7071f);
            }
            else if (Screen.orientation == ScreenOrientation.Portrait)
            {
                rotFix = new Quaternion(0, 0, 1, 0);
            }
        }

        void Update()
        {
            if (mGyroMan.Supported)
            {
                // Multiplying by rotFix on the right applies the fix in the attitude's own frame.
                dummyObject.transform.localRotation = mGyroMan.GetAttitude() * rotFix;

                float colX = dummyObject.transform.eulerAngles.x;

                // Clamps the pitch to within 40° either side of level: 300 becomes 320, 90 becomes
                // 40, and 350 stays.
                if (colX > 180)
                {
                    if (colX < 320)
                    {
                        colX = 320;
                    }
                }
                else 
                {
                    if (colX > 40)
                    {
                        colX = 40;
                    }
                }

                // Mirrors the pitch, so 320 gives 40 and 40 gives 320.
                cubeRot.x = 360 - colX;
                cubeRot.y = 0;
                cubeRot.z = 180;

                cubeTrans2.eulerAngles = cubeRot;

                Quaternion oldRot = cubeTrans.rotation;
                cubeTrans.LookAt(mainCam.position);
                Quaternion newRot = cubeTrans.rotation;
                newRot.x = 0;

                if (first)
                {
                    cubeTrans.rotation = newRot;
                    first = false;
                }
                else
                {
                    // t grows with time since startup, with no reset. At 100 s it is 0.25, and
                    // from 400 s on Slerp clamps it to 1, which snaps straight to newRot.
                    cubeTrans.rotation = Quaternion.Slerp(oldRot, newRot, Time.time * 0.0025f);
                }
            }
        }

        /// <summary>
        /// wct stays null when Start found no camera.
        /// </summary>
        void OnDestroy()
        {
            if (wct != null)
            {
                wct.Stop();
            }
            if (mGyroMan != null)
            {
                mGyroMan.Activate(false);
            }
        }

        /// <summary>
        /// Exponential smoothing. With deltaTime 0.02 the speed is 0.01, so a source of 0 and a
        /// target of 10 give 0.1.
        /// </summary>
        void TendTo(ref float sourcePos, float targetPos)
        {
            float speed = 0.5f * Time.deltaTime;

            sourcePos = targetPos * speed + sourcePos * (1f - speed);
        }

        /// <summary>
        /// ReadPixels copies the active render target into the texture. Each call overwrites the
        /// same file and moves the button 40 units further right.
        /// </summary>
        public void Snap()
        {
            label1.text = Application.persistentDataPath;

            int width = Screen.width;
            int height = Screen.height;

            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            byte[] bytes = tex.EncodeToPNG();
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/dranevik.png", bytes);

            Object.Destroy(tex);

            Vector3 tempPos = buttonTrans.localPosition;
            tempPos.x += 40;
            buttonTrans.localPosition = tempPos;
        }
    }
}
