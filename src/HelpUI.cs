/*
 * Static helpers for building UI. Init loads the two task plate sprites once; the other methods
 * fill a score block, load a rival photo, turn a sprite into a standalone texture, clone
 * RectTransforms under a parent, look up named children and set a local Y coordinate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


static public class HelpUI
{
    static bool Initialized = false;

    static Sprite[] DayTasksPlateBackgrounds;

    static public void Init()
    {
        if (Initialized) return;
        DayTasksPlateBackgrounds = new Sprite[2];
        DayTasksPlateBackgrounds[0] = (Sprite)Resources.Load("active_task", typeof(Sprite));
        DayTasksPlateBackgrounds[1] = (Sprite)Resources.Load("finished_task", typeof(Sprite));

        Initialized = true;
    }

    static public void FillScoreBlock(int _score, GameObject _block, Color32 _color)
    {
        RectTransform block_tf = _block.GetComponent<RectTransform>();
        // The block needs children ScoreValue and UnitBlock/UnitTitle with Text components; the
        // unit text comes from the localization dictionary.
        block_tf.Find("ScoreValue").gameObject.GetComponent<Text>().text = _score.ToString();
        block_tf.Find("UnitBlock").Find("UnitTitle").gameObject.GetComponent<Text>().text =
            Localiz.Dict["CarRatingScoreUnit"];
        Image backgr_img = block_tf.gameObject.GetComponent<Image>();
        backgr_img.color = _color;
    }

    static public Sprite GetBossPhoto(int _boss_id)
    {
        // The id is divided by ten with integer division, so ids 20 to 29 all load RivalsPhotos/2.
        return (Sprite)Resources.Load("RivalsPhotos/" + (_boss_id/10).ToString(), typeof(Sprite));
    }

    static public Texture2D textureFromSprite(Sprite sprite)
    {
        // A sprite narrower than its texture is copied into a new texture of the sprite's size.
        // Otherwise the sprite's own texture object is returned, so changes to the result also
        // change that texture. The copy uses GetPixels, which requires the source texture to be
        // readable.
        if (sprite.rect.width != sprite.texture.width)
        {
            Texture2D newTex = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x, 
                                                         (int)sprite.textureRect.y,
                                                         (int)sprite.textureRect.width, 
                                                         (int)sprite.textureRect.height );
            newTex.SetPixels( newColors );
            newTex.Apply();
            return newTex;
        }
        else
            return sprite.texture;
    }

    static public RectTransform DuplicateTF(RectTransform _pattern_tf)
    {
        RectTransform res_tf = UnityEngine.Object.Instantiate(_pattern_tf.gameObject).GetComponent<RectTransform>();
        // Assigning parent keeps the world position, so the local position and scale are copied
        // again after reparenting to match the pattern.
        res_tf.parent = _pattern_tf.parent;
        res_tf.localPosition = _pattern_tf.localPosition;
        res_tf.localScale = _pattern_tf.localScale;
        return res_tf;
    }

    static public RectTransform DuplicateTFtoNewParent(RectTransform _pattern_tf,
        Transform _new_parent)
    {
        RectTransform res_tf = UnityEngine.Object.Instantiate(_pattern_tf.gameObject).GetComponent<RectTransform>();
        res_tf.parent = _new_parent;
        res_tf.localPosition = _pattern_tf.localPosition;
        res_tf.localScale = _pattern_tf.localScale;
        return res_tf;
    }

    static public Text ChildTxt(Transform _tf, string _name)
    {
        return _tf.Find(_name).gameObject.GetComponent<Text>();
    }

    static public RectTransform ChildRTF(Transform _tf, string _name)
    {
        return _tf.Find(_name).gameObject.GetComponent<RectTransform>();
    }

    static public void SetY(RectTransform _tf, float _y)
    {
        Vector3 local_vec = _tf.localPosition;
        local_vec.y = _y;
        _tf.localPosition = local_vec;
    }
}
