/*
 * Renders the surroundings into a cube map texture from a point one unit above this object's up
 * axis. All six faces are refreshed every 0.05 seconds from LateUpdate. The camera and the texture
 * are created on the first refresh and destroyed in OnDestroy.
 */
using UnityEngine;

public class CarRealtimeReflection : MonoBehaviour
{
    private Camera CubemapCamera;
    private RenderTexture CubemapTexture;
    private float ReflTime;

    public void Init(bool _ai)
    {
        // The mask 63 sets all six cube face bits, so every face is rendered.
        UpdateCubemap(63);
    }

    private void LateUpdate()
    {
        // ReflTime starts at 0, so the first LateUpdate renders at once.
        ReflTime -= Time.deltaTime;
        if (ReflTime <= 0)
        {
            UpdateCubemap(63);
            ReflTime = 0.05f;
        }
    }

    private bool UpdateCubemap(int faceMask)
    {
        if (!CubemapCamera)
        {
            GameObject go = new GameObject("CubemapCamera", typeof(Camera));
            go.hideFlags = HideFlags.None;
            go.transform.position = transform.position;
            go.transform.rotation = Quaternion.identity;
            // Only the Building and Ground layers show up in the reflection.
            LayerMask LM = (1 << LayerMask.NameToLayer("Building") | 1 << LayerMask.NameToLayer("Ground"));
            CubemapCamera = go.GetComponent<Camera>();
            CubemapCamera.cullingMask = LM;
            CubemapCamera.useOcclusionCulling = false;
            CubemapCamera.nearClipPlane = 1f;
            CubemapCamera.farClipPlane = 500f;
            // Kept disabled so it renders only when RenderToCubemap is called, not every frame.
            CubemapCamera.enabled = false;
        }
        if (!CubemapTexture)
        {
            CubemapTexture = new RenderTexture(256, 256, 16);
            CubemapTexture.isCubemap = true;
            CubemapTexture.hideFlags = HideFlags.HideAndDontSave;
        }
        CubemapCamera.transform.position = transform.position + transform.up * 1f;
        CubemapCamera.transform.rotation = transform.rotation;
        // Returns whether rendering succeeded; callers in this class ignore the result.
        return CubemapCamera.RenderToCubemap(CubemapTexture, faceMask);
    }

    private void OnDestroy()
    {
        if (CubemapCamera) Destroy(CubemapCamera.gameObject);
        if (CubemapTexture) Destroy(CubemapTexture);
    }
}
