using UnityEngine;
using UnityEngine.UI;
using System;

//! Parent class for any Shape Object
/*!
    Any new Shape overwrite this class.
*/
public abstract class ShapeBase : MonoBehaviour
{
    public MarginImage _myMarginImg;
    public Material _myMat;
    private Material _ownMat;

    [SerializeField]
    public Color fillColor = new Color(0, 0, 0, 1);

    public float boilAmp = 5.0f;
    public float boilFreq = 20;
    public float margin = 5.0f;
    public float boilTime = 0;

    public const float extraMargin = 8f;

    public abstract string MaterialName { get; }

    public MarginImage myMarginImg
    {
        get
        {
            PrepareRefsIfNecessary();
            return _myMarginImg;
        }
    }

    public Material myMat
    {
        get
        {
            PrepareRefsIfNecessary();
            return _myMat;
        }
    }

    public Color FillColor
    {
        get { return fillColor; }
        set { fillColor = value; }
    }

    /// <summary>
    /// Runs every time it is called, not only when refs are missing, and reuses the material it
    /// created on the first call.
    /// </summary>
    public void PrepareRefsIfNecessary()
    {
        // update material
        _myMarginImg = GetComponent<MarginImage>();
        // The image margin adds extraMargin on top of margin, e.g. margin 5 gives an 13 by 13
        // margin.
        _myMarginImg.MarginPixels = margin + extraMargin;

        if (_ownMat == null)
        {
            _ownMat = new Material(Resources.Load<Shader>(MaterialName));
        }
        _myMat = _ownMat;

        // When the material is missing the component disables itself and skips all property setup.
        if (_myMat == null)
        {
            enabled = false;
            return;
        }

        // Copies the current image material first, so the shader values set below override the
        // copied ones.
        _myMat.CopyPropertiesFromMaterial(GetComponent<Image>().material);
        _myMat.SetFloat("_BoilAmp", boilAmp);
        _myMat.SetFloat("_BoilFreq", boilFreq);
        // The expand amount is twice the margin, e.g. margin 5 gives 10.
        _myMat.SetFloat("_Expand", margin * 2);
        _myMat.SetColor("_FillColor", fillColor);

        GetComponent<Image>().material = _myMat;
    }

    // ------------------------------------------------------

    public void RefreshInternal()
    {
        PrepareRefsIfNecessary();
        Refresh();
    }

    public virtual void Refresh()
    {
        // call Refresh mannually after setting properties
        // or subclass would override this
    }

    // chain up to RefreshInternal

    public void OnEnable()
    {
        // Rebuilds the material on enable so the shape shows correctly before the first
        // LateUpdate.
        RefreshInternal();
    }

    public void LateUpdate()
    {
        // Rebuilds every frame, so inspector or script changes to the fields take effect without
        // an explicit call.
        RefreshInternal();
    }

    public void OnDestroy()
    {
        if (_ownMat != null)
        {
            Destroy(_ownMat);
        }
    }
}
