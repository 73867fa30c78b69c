/*
 * Frames a given model for a separate camera, which can render into a RenderTexture, and exposes
 * itself scene-wide through the single instance I. ShowModel reparents the model under PlaceModel,
 * moves its renderers to the view layer, centres and sizes the camera from their bounds, then
 * enables the camera and rotator. Active(false) turns them off again and can release the texture
 * after a delay. The texture helpers swap or free the camera's targetTexture and need the camera
 * that Awake finds.
 */
using UnityEngine;

public class CameraViewModel : MonoBehaviour
{
    private const int DefaultTextureSize = 512;
    public static CameraViewModel I;
    private Transform cameraTransform;
    private Transform cameraPivot;
    private Transform cameraArm;
    private Camera viewCamera;
    private Transform PlaceModel;
    private RotateObjectOnPlace rotator;
    private Transform modelTransform;
    private GameObject modelObject;
    private int modelLayer;
    private Coroutine releaseRoutine;
    [Header("и будет автореализация RenderTexture")]
    [Header("Сделай положительное время")]
    public float TimerDiferredRelease = -1f;

    public static bool Can
    {
        get
        {
            return I && I.gameObject != null;
        }
    }

    private void Awake()
    {
        if (I)
        {
            // Destroys only this component, not its GameObject, so a second copy leaves its
            // hierarchy in place.
            Destroy(this);
            return;
        }
        I = this;
        modelLayer = LayerMask.NameToLayer("GunsCamera");
        GameObject gameObject = base.gameObject;
        Transform transform = base.transform;
        // Assumes the camera sits two levels under a pivot: the camera's parent is the arm, and
        // the arm's parent is the pivot that PlaceModelInView moves.
        viewCamera = transform.GetComponentInChildren<Camera>(true);
        cameraTransform = viewCamera.transform;
        cameraArm = cameraTransform.parent;
        cameraPivot = cameraArm.parent;
        PlaceModel = transform.Find("PlaceModel");
        rotator = gameObject.GetComponentInChildren<RotateObjectOnPlace>(true);
        rotator.enabled = false;
    }

    public void ShowModel(GameObject model)
    {
        if (model == null)
        {
            return;
        }
        modelObject = model;
        modelTransform = model.transform;
        if (!modelObject.activeSelf)
        {
            modelObject.SetActive(true);
        }
        PlaceModelInView();
        Active(true);
    }

    public void CreateRenderTexture(int width, int height, int depth = 24, RenderTextureFormat format = RenderTextureFormat.ARGB32, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, bool releasePrevious = true)
    {
        if (releasePrevious)
        {
            // Release frees the old texture's GPU memory but does not destroy the object. With
            // releasePrevious true, a texture handed in by another owner is released as well.
            ReleaseRenderTexture();
        }
        viewCamera.targetTexture = new RenderTexture(width, height, depth, format, readWrite);
    }

    public void CreateDefaultRenderTexture(bool releasePrevious = true)
    {
        CreateRenderTexture(DefaultTextureSize, DefaultTextureSize, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, releasePrevious);
    }

    public void SetRenderTexture(RenderTexture texture, bool releasePrevious = true)
    {
        if (releasePrevious)
        {
            ReleaseRenderTexture();
        }
        viewCamera.targetTexture = texture;
    }

    public void ClearRenderTexture(bool releasePrevious = true)
    {
        SetRenderTexture(null, releasePrevious);
    }

    public void ReleaseRenderTexture()
    {
        RenderTexture targetTexture = viewCamera.targetTexture;
        if (targetTexture != null)
        {
            targetTexture.Release();
        }
    }

    public RenderTexture RenderTexture
    {
        get
        {
            return viewCamera.targetTexture;
        }
    }

    public void Active(bool state)
    {
        rotator.enabled = state;
        viewCamera.enabled = state;
        // A pending delayed release is cancelled on every call, so showing a model again before
        // the delay ends keeps the texture alive.
        if (releaseRoutine != null)
        {
            StopCoroutine(releaseRoutine);
        }
        if (!state)
        {
            // Only the references are dropped. The model stays parented under PlaceModel, active
            // and on the view layer.
            modelTransform = null;
            modelObject = null;
            if (TimerDiferredRelease > 0f)
            {
                releaseRoutine = StartCoroutine(DeferredRelease());
            }
        }
    }

    private System.Collections.IEnumerator DeferredRelease()
    {
        float timer = TimerDiferredRelease;
        while (timer > 0f)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0, as in a paused
            // menu.
            timer -= Time.unscaledDeltaTime;
            yield return null;
        }
        ReleaseRenderTexture();
        yield break;
    }

    private void PlaceModelInView()
    {
        modelTransform.SetParent(PlaceModel, true);
        modelTransform.localPosition = TransEx.V3Zero;
        modelTransform.localRotation = TransEx.RotZero;
        Renderer[] renderers = modelObject.GetComponentsInChildren<MeshRenderer>(false);
        if (renderers == null || renderers.Length == 0)
        {
            renderers = modelObject.GetComponentsInChildren<Renderer>(false);
        }
        // Needs at least one active renderer on the model. MeshRenderers are preferred and any
        // Renderer is the fallback; with none at all, the index throws.
        Renderer firstRenderer = renderers[0];
        Bounds bounds = firstRenderer.bounds;
        // Only GameObjects that carry a renderer move to the view layer; other children keep their
        // layer.
        firstRenderer.gameObject.layer = modelLayer;
        Vector3 pivot = bounds.center;
        for (int i = 1; i < renderers.Length; i++)
        {
            renderers[i].gameObject.layer = modelLayer;
            Bounds rendererBounds = renderers[i].bounds;
            bounds.Encapsulate(rendererBounds);
            pivot += rendererBounds.center;
        }
        // The pivot is the mean of the renderer centres, not the centre of the combined bounds.
        // Centres (0,0,0) and (4,0,0) give (2,0,0) even if one renderer is far larger.
        pivot /= renderers.Length;
        cameraPivot.position = pivot;
        Vector3 size = bounds.size;
        // Largest bounds extent. For size (2,1,3): largestExtent = 3, the camera sits at local z -6, and
        // orthographicSize is 1.5.
        float largestExtent = (size.x > size.y) ? ((size.x > size.z) ? size.x : size.z) : ((size.y > size.z) ? size.y : size.z);
        Vector3 localPosition = default;
        localPosition.x = (localPosition.y = 0f);
        localPosition.z = -largestExtent * 2f;
        cameraTransform.localPosition = localPosition;
        viewCamera.orthographicSize = largestExtent * 0.5f;
    }
}
