/*
 * Builds characters and backgrounds from asset bundles by ID, parents each instance under this
 * object, and caches it in one of two dictionaries so later commands reuse it. Only ShowCharactor,
 * ShowBackGround and FadeBGColor load an ID that is not cached yet. Every other command indexes
 * the dictionary directly and throws KeyNotFoundException for an ID that has not been loaded. Most
 * tween durations are divided by 30 before they reach DOTween, so a value of 60 runs for 2
 * seconds.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Dordaria.Fungus;
using CustomPrint;

//사진을 캐릭터로 생성하고 애니메이션 뿐만 아니라 표정 전환이나 WASC 뿐만 아니라 여러 가지 특수 효과를 전개할 수 있는 스크립트입니다.
//이를 통해 별도의 코드 기입 없이 간편하게 연출이 가능합니다. 
//단, 표정이 추가되는 등으로 캐릭터 데이터의 구조가 변경됐을 때는 스크립트를 변경해 주세요.
public class FungusCharactorDisplayer : MonoBehaviour {
    public enum CharacExpression{正常,表情1,表情2,表情3,表情4 };
    
    public FungusCharactorCollection chara;
    public FungusBackGroundCollection BG;
    /// <summary>
    /// Keys are the IDs exactly as passed, and the default comparer is case-sensitive. The asset
    /// path is lowercased but the key is not, so "Hero" and "hero" load two separate instances.
    /// </summary>
    public Dictionary<string, FungusCharacter> CharactorDict = new Dictionary<string, FungusCharacter>();
    public Dictionary<string, SpriteRenderer> BGDict = new Dictionary<string, SpriteRenderer>();
    private void Awake()
    {
    }
    
    /// <summary>
    /// The ratio is the target size over the sprite's own bounds, and it becomes the scale, keeping
    /// the current sign of each axis. A sprite 5 units tall with scal 10 gets a scale of 2, and a
    /// new call sets it again rather than stacking on the last.
    /// </summary>
    private void ScalTo(SpriteRenderer charac, float scal,bool Byheight)
    {
        float ratio = 1.0f;
         
        if (Byheight)
        {
            ratio = scal / charac.sprite.bounds.size.y;
        }
        else
        {
            ratio = scal / charac.sprite.bounds.size.x;
        }
        var s = charac.transform.localScale;
        charac.transform.localScale = new Vector3(Mathf.Sign(s.x) * ratio, Mathf.Sign(s.y) * ratio, Mathf.Sign(s.z) * ratio);
    }

    public void ShowCharactor(string charactorID,CharacExpression expr, Vector2 position, float fade, bool reverse,float Scal,bool Byheight = true)
    {
        if (!CharactorDict.ContainsKey(charactorID))
            ChargeCharacter(charactorID);
        // The lookup succeeds here because a missing ID was charged just above.
        var charac = CharactorDict[charactorID];
        charac.transform.position = position;
        if(reverse)
            charac.transform.localRotation = new Quaternion(0,180.0f,0,0);
        // A Scal of 10 leaves the size unchanged and 20 doubles the character's own size, however
        // often it is shown.
        if(Scal!=10.0f)
            charac.transform.localScale = Vector3.one * (Scal/10.0f);
        // The fade value is passed through unconverted, so FungusCharacter.Show decides its unit.
        charac.Show(fade);
    }

    public void ShowBackGround(string BGID, Vector2 position, float fade, bool reverse, float Scal, bool Byheight = true)
    {
        if (!BGDict.ContainsKey(BGID))
            ChargeBG(BGID);
        // This local hides the BG field for the rest of the method.
        var BG = BGDict[BGID];
        BG.transform.position = position;
        if(reverse)
            BG.transform.localScale = new Vector3(-BG.transform.localScale.x,BG.transform.localScale.y,BG.transform.localScale.z);
        ScalTo(BG, Scal, Byheight);
        // The fade starts from the alpha of 0 that ChargeBG leaves. A fade of 30 gives a
        // one-second linear tween to full opacity.
        BG.DOFade(1.0f,fade/30.0f).SetEase(Ease.Linear);


    }

    public void HideCharacter(string charactorID,float fade)
    {
        var charac = CharactorDict[charactorID];
        charac.Hide(fade);
    }

    public void HideBackGround(string BGID, float fade)
    {
        var BGRender = BGDict[BGID];
        // The renderer stays cached and active at alpha 0, so a later ShowBackGround fades the
        // same instance back in.
        BGRender.DOFade(0.0f, fade/30.0f).SetEase(Ease.Linear);
    }
    
    public void Setlayer(string charactorID,int layerordre)
    {
        var charac = CharactorDict[charactorID];
        charac.Setlayer(layerordre);
    }

    public void MoveTo(string charactorID,Vector2 position, float time)
    {
        var transformable = CharactorDict[charactorID];
        // The target is a world position, and a time of 15 gives a half-second move.
        transformable.transform.DOMove(position,time/30.0f);
    }
    public void ScalTo(string charactorID, Vector2 scal, float time)
    {
        var transformable = CharactorDict[charactorID];
        transformable.transform.DOScale(scal, time/30.0f);
    }

    public void Shake(string charactorID, Vector2 position, float time,int vibrato)
    {
        var transformable = CharactorDict[charactorID];
        // Unlike the other tweens, time is passed straight through as seconds. The position
        // argument is the shake strength on each axis.
        transformable.transform.DOShakePosition(time,position,vibrato);
    }

    public void SwitchExpression(string charactorID, CharacExpression expr)
    {
        var charac = CharactorDict[charactorID];

    }

    public void SwitchExpression(string charactorID, int face, int body, int hand)
    {
        var charac = CharactorDict[charactorID];
        charac.SetExpression(face,body,hand);
    }

    public void PlayCharaAnim(string charactorID, string state)
    {
        var charac = CharactorDict[charactorID];
        var animator = charac.GetComponent<Animator>();
        // The character's root object must carry an Animator, and the state is matched by name in
        // its controller.
        animator.Play(state);
    }

    public void PlayBGAnim(string BGID, string state)
    {
        var BG = BGDict[BGID];
        var animator = BG.GetComponent<Animator>();
        animator.Play(state);
    }

    public void Draken(string c, float fade, float level)
    {
        var charac = CharactorDict[c];
        charac.Draken(fade, level);

    }

    public void Lighten(string c, float fade)
    {
        var charac = CharactorDict[c];
        charac.Lighten(fade);

    }

    public void FadeBGColor(string BGID, float fade, Color color)
    {
        if (!BGDict.ContainsKey(BGID))
            ChargeBG(BGID);
        // A fade of exactly 0 sets the color at once instead of starting a zero-length tween.
        if (fade == 0)
        {
            BGDict[BGID].color = color;
        }
        else
        {
            BGDict[BGID].DOColor(color,fade/30.0f);
        }
        

    }

    public void ControlDeco(String charactorID, int deco, bool active)
    {
        CharactorDict[charactorID].SetDecoActive(deco,active);
    }

    public void ChargeCharacter(string charactorID)
    {
        string path = "fungus/character/" + charactorID.ToLower();

        // The bundle path is lowercased, while the asset name keeps the caller's casing.
        var go = Instantiate(AssetBundleLoader.Current.LoadAsset<FungusCharacter>(path,charactorID,true));
        go.transform.SetParent(transform);
        go.SetExpression(-2,-2,-2);
        
        // Charging an ID that is already cached creates a new instance and replaces the entry. The
        // older instance stays under this transform.
        CharactorDict[charactorID] = go;
        

    }

    public void ChargeBG(string BGID)
    {
        string path = "fungus/bg/" + BGID.ToLower();
        var go = Instantiate(AssetBundleLoader.Current.LoadAsset<SpriteRenderer>(path,BGID,true));
        go.transform.SetParent(transform);
        // With a prefab alpha of 1, this subtraction leaves the background fully transparent until
        // it is shown.
        go.color -= new Color(0,0,0,1.0f);
        BGDict[BGID] = go;

    }

    public void test(int s)
    {
                Q.print(s);
    }
}
