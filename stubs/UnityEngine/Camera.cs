// Part of the stand-in for Unity (not Unity): Camera; main is the first enabled Camera active in the hierarchy, else null.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        public Camera()
        {
            s_Cameras.Add(this);
        }

        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(camera => camera == null);
                foreach (Camera camera in s_Cameras)
                {
                    if (camera.isActiveAndEnabled)
                        return camera;
                }
                return null;
            }
        }
    }
}
