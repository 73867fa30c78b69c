/*
 * Stores the arguments for an Animator cross-fade so they can be applied later through Set. Set
 * targets the state by hash or by name, and uses fixed or normalized time. Play can switch the
 * stored cross-fade off or back on.
 */
using UnityEngine;

public struct CrossFadeInfo
{
    /// <summary>
    /// A default-constructed instance leaves this false, so Set does nothing until a constructor
    /// runs or Play is set true.
    /// </summary>
    bool isCross;
    int hash;
    string name;
    float transDurat;
    int layer;
    float time;
    bool isFixed;
    /// <summary>
    /// The hash constructor sets this true and the name constructor sets it false.
    /// </summary>
    bool isHash;
    public CrossFadeInfo(int _hash, float _transDurat, int _layer, float _time, bool _isFixed) 
    {
        this.hash = _hash;
        this.transDurat = _transDurat;
        this.isHash = true;
        this.layer = _layer;
        this.isFixed = _isFixed;
        this.time = _time;
        this.name = null;
        isCross = true;
    }
    public CrossFadeInfo(string _name, float _transDurat, int _layer, float _time, bool _isFixed)
    {
        this.hash = 0;
        this.transDurat = _transDurat;
        this.isHash = false;
        this.layer = _layer;
        this.isFixed = _isFixed;
        this.time = _time;
        this.name = _name;
        isCross = true;
    }
       
    public void Set(Animator anim)
    {
        if (!isCross) return;

        // When true, CrossFadeInFixedTime reads transDurat and time in seconds; otherwise
        // CrossFade reads them as normalized fractions of the state.
        if (isFixed) {
            if (isHash)
                anim.CrossFadeInFixedTime(hash, transDurat, layer, time);
            else
                anim.CrossFadeInFixedTime(name, transDurat, layer, time);
        } else  {
            if (isHash)
                anim.CrossFade(hash, transDurat, layer, time);
            else
                anim.CrossFade(name, transDurat, layer, time);
        }
        

    }

    public bool Play
    {
        get { return isCross; }
        set { isCross = value; }
    }
}   
