/*
 * Renders a monster preview through a child camera from one of two sources: an instantiated prefab
 * carrying AEAnimInfo, or AnimData2D played by the child AnimRenderer2D. Each setter drops the
 * previous preview and starts a coroutine that loads the asset asynchronously through
 * GlobalLookupManager. The coroutine then fits the orthographic camera around the result's bounds
 * and invokes the caller's callback. Only one source shows at a time: the prefab path hides the
 * renderer, and the data path stops pending loads and destroys the prefab.
 */
using System.Collections;
using UnityCommon.Singleton;
using UnityCommon.Anim2D;
using UnityEngine;
using System;
using DLC;


public class MonsterAnimController : MonoBehaviour
{
    Camera renderCamera;
    AnimRenderer2D animRenderer;
    AEAnimInfo msm1Anim;

    void Awake()
    {
        animRenderer = gameObject.GetComponentInChildren<AnimRenderer2D>();
        renderCamera = gameObject.GetComponentInChildren<Camera>();
    }

    Bounds GetMaxBounds(GameObject g)
    {
        // Starts as a zero-size box at the object's position, so that point is always inside the
        // result even when no renderer sits there.
        var b = new Bounds(g.transform.position, Vector3.zero);
        foreach (Renderer r in g.GetComponentsInChildren<Renderer>())
        {
            b.Encapsulate(r.bounds);
        }
        return b;
    }

    public void SetMSM1Anim(PrefabRef animObj, Action onLoadedCallback, string animName = "Idle")
    {
        // Removes every AEAnimInfo child present now; Destroy takes effect at the end of the
        // frame.
        ClearAnims();

        if (msm1Anim != null)
        {
            Destroy(msm1Anim.gameObject);
            msm1Anim = null;
        }
        animRenderer.gameObject.SetActive(false);

        // Earlier load coroutines keep running, so overlapping calls can each instantiate a
        // prefab; FixAnims removes the extras afterwards.
        StartCoroutine(LoadMSM1Anim(animObj, animName, onLoadedCallback));
    }


    IEnumerator LoadMSM1Anim(PrefabRef animObj, string animName, Action onLoadedCallback)
    {
        GlobalLookupManager.ObjLoadRequest<GameObject> request = GlobalLookupManager.Instance.LoadObjectAsync(animObj);
        yield return request.WaitForLoaded();


        msm1Anim = Instantiate<GameObject>(request.ResultObject).GetComponent<AEAnimInfo>();
        // Copies this object's layer to the whole new hierarchy, inactive children included.
        msm1Anim.gameObject.layer = gameObject.layer;
        foreach (Transform t in msm1Anim.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = gameObject.layer;
        }
        msm1Anim.transform.SetParent(transform, false);
        msm1Anim.transform.localPosition = Vector3.zero;
        msm1Anim.transform.localScale = Vector3.one;
        Animator anim = msm1Anim.GetComponentInChildren<Animator>();
        anim.Play(animName);

        // CalcBounds waits one frame, after the Animator has started, before it measures.
        yield return CalcBounds();

        // Allow outside components to hide the loading ui before we hide the renderTex stuff
        if(onLoadedCallback != null)  onLoadedCallback();

        // When overlapping loads have left more than one prefab, every one except the latest
        // msm1Anim is destroyed.
        if (GetComponentsInChildren<AEAnimInfo>().Length > 1)
        {
            FixAnims();
        }

    }

    IEnumerator CalcBounds()
    {
        yield return null;

        if (msm1Anim != null)
        {
            Bounds b = GetMaxBounds(msm1Anim.gameObject);
            float size = Mathf.Max(b.size.x, b.size.y);
            // Half the larger side plus a 30% margin, never below 0.2; a 4 by 2 box gives 4 / 2 *
            // 1.3 = 2.6, and the camera is centred on the box at z = -1.
            renderCamera.orthographicSize = Mathf.Max(0.2f, size / 2 * 1.3f);
            // The bounds are in world space, so the centre is taken into the camera's parent space.
            Vector3 center = renderCamera.transform.parent.InverseTransformPoint(b.center);
            renderCamera.transform.localPosition = new Vector3(center.x, center.y, -1);
        }
    }


    public void SetMSM2Anim (AnimData2DRef anim, Action onLoadedCallback)
    {
        // A prefab load still pending would show its prefab beside the renderer.
        StopAllCoroutines();
        if (msm1Anim != null)
        {
            Destroy(msm1Anim.gameObject);
            msm1Anim = null;
        }
        StartCoroutine(LoadMSM2Anim(anim, onLoadedCallback));
    }


    IEnumerator LoadMSM2Anim(AnimData2DRef refObj, Action onLoadedCallback)
    {
        animRenderer.gameObject.SetActive(false);

        GlobalLookupManager.ObjLoadRequest<AnimData2D> request = GlobalLookupManager.Instance.LoadObjectAsync(refObj);
        yield return request.WaitForLoaded();

        animRenderer.SetAnimData(request.ResultObject);
        animRenderer.gameObject.SetActive(true);

        // Waits one frame before reading the mesh bounds. The floor here is 1.0, so a 1 by 1 mesh
        // gives 0.65, which is raised to 1.0.
        yield return null;
        var animBounds = animRenderer.AnimController.Mesh.bounds;
        var maxSize = Mathf.Max(animBounds.size.x, animBounds.size.y);
        renderCamera.orthographicSize = Mathf.Max(1.0f, maxSize/2 * 1.3f);
        renderCamera.transform.localPosition = new Vector3(animBounds.center.x,animBounds.center.y,-1);

        // Allow outside components to hide the loading ui before we hide the renderTex stuff
        if (onLoadedCallback != null) onLoadedCallback();      
    }


    private void ClearAnims()
    {
        // Also catches the current msm1Anim, since it is a child too.
        foreach (AEAnimInfo anim in GetComponentsInChildren<AEAnimInfo>())
        {
            Destroy(anim.gameObject);
        }
    }


    private void FixAnims()
    {
        AEAnimInfo[] anims = GetComponentsInChildren<AEAnimInfo>();
        foreach (AEAnimInfo child in anims)
        {
            // Keeps only the instance from the most recent finished load.
            if (!child.Equals(msm1Anim))
            {
                Destroy(child.gameObject);
            }
        }
    }

}
