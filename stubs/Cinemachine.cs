// Stand-in for the Cinemachine camera package, not the package: a virtual camera that holds its lens,
// targets and pipeline components with the fields the game's scripts set. It moves no camera.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
    }

    public class CinemachineComponentBase
    {
    }

    public class CinemachineComposer : CinemachineComponentBase
    {
        public float m_DeadZoneWidth;
        public float m_DeadZoneHeight;
    }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset;
        public float m_XDamping;
        public float m_YDamping;
        public float m_ZDamping;
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        private readonly List<CinemachineComponentBase> pipeline = new List<CinemachineComponentBase>();

        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f, OrthographicSize = 5f };
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => (T)pipeline.Find(c => c is T);

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            var component = new T();
            pipeline.Add(component);
            return component;
        }
    }
}
