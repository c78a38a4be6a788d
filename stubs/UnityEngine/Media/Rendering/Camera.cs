// Stand-in for Unity's Camera (UnityEngine): keeps its settings and command buffers; Render draws
// nothing. Screen-to-world conversion uses the plain camera maths (orthographic or perspective
// frustum around the camera's position and rotation).
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        readonly Dictionary<CameraEvent, List<CommandBuffer>> _buffers = new Dictionary<CameraEvent, List<CommandBuffer>>();
        float _aspect = -1f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        // The enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Takes the whole screen or target texture here, while Unity's pixel size also applies the
        /// camera's viewport rect, which this stub does not have.
        /// </summary>
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect
        {
            get { return _aspect > 0 ? _aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { _aspect = value; }
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                // Camera space looks down -z (OpenGL convention), hence the flip.
                return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        public void Render() { }

        // position: pixels from the bottom left; z: distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = pixelWidth > 0 ? position.x / pixelWidth : 0f;
            float vy = pixelHeight > 0 ? position.y / pixelHeight : 0f;
            float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            var local = new Vector3((vx * 2f - 1f) * halfHeight * aspect, (vy * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            List<CommandBuffer> list;
            if (!_buffers.TryGetValue(evt, out list)) _buffers[evt] = list = new List<CommandBuffer>();
            list.Add(buffer);
        }

        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            List<CommandBuffer> list;
            if (_buffers.TryGetValue(evt, out list)) list.Remove(buffer);
        }

        public CommandBuffer[] GetCommandBuffers(CameraEvent evt)
        {
            List<CommandBuffer> list;
            return _buffers.TryGetValue(evt, out list) ? list.ToArray() : new CommandBuffer[0];
        }
    }
}
