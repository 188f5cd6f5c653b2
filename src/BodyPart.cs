/*
 * Dresses a paper-doll character built from separate SpriteRenderer slots: top, arms, hip, legs
 * and shoes, plus a parallel "one" set that the boy uses for one-piece outfits and the girl uses
 * for all clothing. On Start it gives every assigned slot the shared material. When a saved boy
 * and a saved girl exist and this object is neither of them, it also copies the matching saved
 * outfit onto itself. Each public Change method builds a file path from the item id and starts one
 * LoadTextureAndReplace coroutine per slot. Each coroutine swaps in a new runtime sprite, then
 * runs a callback that shows or hides the competing slots, so the callbacks run in download order
 * rather than call order.
 */
using UnityEngine;
using System.Collections;
using System;

public class BodyPart : MonoBehaviour
{

    public SpriteRenderer body;

    public SpriteRenderer armL;

    public SpriteRenderer armR;

    public SpriteRenderer shoeL;

    public SpriteRenderer shoeR;

    public SpriteRenderer hip;

    public SpriteRenderer legL, legR;

    //---onepiece -OnePiece

    public SpriteRenderer oneBody;

    /// <summary>
    /// The Change methods call gameObject on these slots without null checks, so they must be
    /// assigned before any outfit change; Start, in contrast, skips unassigned ones.
    /// </summary>
    public SpriteRenderer oneArmL, oneArmR, oneHip, oneLegL, oneLegR, oneForeArmL, oneForeArmR, oneForeLegL, oneForeLegR;

    public Material mat;

    //判断是否更换女孩鞋子，boy end game

    public bool replaceShoe = true;

    /// <summary>
    /// Id of the last girl top passed to ChangeGirlCloth; "0" means no top has been chosen, and
    /// ChangeGirlHip uses it to decide whether to reload or clear the upper slots.
    /// </summary>
    private string girlCloth = "0";

    /// <summary>
    /// Id of the last girl bottom passed to ChangeGirlHip, with the same "0" meaning, read by
    /// ChangeGirlCloth.
    /// </summary>
    private string girlHip = "0";

    void Start()
    {
        // With mat null every slot keeps the material it already has; otherwise each assigned slot
        // in both sets gets the same material.
        if (mat != null)
        {

            if (body)
            {
                body.material = mat;
            }
            if (armL)
            {
                armL.material = mat;
            }
            if (armR)
            {
                armR.material = mat;
            }
            if (shoeL)
            {
                shoeL.material = mat;
            }

            if (shoeR)
            {
                shoeR.material = mat;
            }

            if (hip)
            {
                hip.material = mat;
            }
            if (legL)
            {
                legL.material = mat;
            }
            if (legR)
            {
                legR.material = mat;
            }

            //----onepiece--
            if (oneBody)
            {

                oneBody.material = mat;
            }
            if (oneArmL)
            {
                oneArmL.material = mat;
            }
            if (oneArmR)
            {
                oneArmR.material = mat;
            }
            if (oneHip)
            {
                oneHip.material = mat;
            }
            if (oneLegL)
            {
                oneLegL.material = mat;
            }
            if (oneLegR)
            {
                oneLegR.material = mat;
            }
            if (oneForeArmL)
            {
                oneForeArmL.material = mat;
            }
            if (oneForeArmR)
            {
                oneForeArmR.material = mat;
            }
            if (oneForeLegL)
            {
                oneForeLegL.material = mat;
            }
            if (oneForeLegR)
            {
                oneForeLegR.material = mat;
            }
        }



        // Requiring that this object is neither saved character keeps the saved objects from
        // copying onto themselves.
        if (GameManager.Instance.savedBoy && GameManager.Instance.savedGirl && GameManager.Instance.savedBoy != this.gameObject && GameManager.Instance.savedGirl != this.gameObject)
        {

            BodyPart src = null;

            // The source is picked by a case-insensitive name match, with "boy" tested first: a
            // name containing both words copies the boy, and a name containing neither leaves src
            // null so nothing is copied.
            if (this.name.ToLower().IndexOf("boy") > -1)
            {
                src = GameManager.Instance.savedBoy.GetComponent<BodyPart>();

            }
            else if (this.name.ToLower().IndexOf("girl") > -1)
            {
                src = GameManager.Instance.savedGirl.GetComponent<BodyPart>();
            }

            if (src)
            {
                SetSpriteFromSaved(body, src.body);
                SetSpriteFromSaved(armL, src.armL);
                SetSpriteFromSaved(armR, src.armR);
                // With replaceShoe false this character keeps its own shoes while every other slot
                // is copied.
                if (replaceShoe)
                {
                    SetSpriteFromSaved(shoeL, src.shoeL);
                    SetSpriteFromSaved(shoeR, src.shoeR);
                }
                SetSpriteFromSaved(hip, src.hip);
                SetSpriteFromSaved(legL, src.legL);
                SetSpriteFromSaved(legR, src.legR);
                SetSpriteFromSaved(oneBody, src.oneBody);
                SetSpriteFromSaved(oneArmL, src.oneArmL);
                SetSpriteFromSaved(oneArmR, src.oneArmR);
                SetSpriteFromSaved(oneHip, src.oneHip);
                SetSpriteFromSaved(oneLegL, src.oneLegL);
                SetSpriteFromSaved(oneLegR, src.oneLegR);
                SetSpriteFromSaved(oneForeArmL, src.oneForeArmL);
                SetSpriteFromSaved(oneForeArmR, src.oneForeArmR);
                SetSpriteFromSaved(oneForeLegL, src.oneForeLegL);
                SetSpriteFromSaved(oneForeLegR, src.oneForeLegR);

            }
        }
    }

    /// <summary>
    /// The sprite and the parent renderer's enabled state are copied only when the source has a
    /// sprite, but active state is copied whenever both renderers exist. An empty source slot can
    /// still hide or show the destination. A runtime sprite is copied with its own texture, because
    /// a later change on this object destroys its old sprite and texture, and the saved outfit must
    /// keep its own.
    /// </summary>
    private void SetSpriteFromSaved(SpriteRenderer dest, SpriteRenderer src)
    {
        if (dest && src && src.sprite)
        {
            dest.sprite = src.sprite;
            if (!src.sprite.packed)
            {
                Texture2D texture = Instantiate(src.sprite.texture);
                texture.name = src.sprite.texture.name;
                // Sprite.pivot is in pixels but Sprite.Create expects a pivot normalized to the
                // rect, so it is divided by the rect size; a pivot of (50, 100) in a 100 x 200
                // rect becomes (0.5, 0.5).
                dest.sprite = Sprite.Create(texture, src.sprite.rect, new Vector2(src.sprite.pivot.x / src.sprite.rect.width, src.sprite.pivot.y / src.sprite.rect.height), src.sprite.pixelsPerUnit);
            }

            // Each slot is expected to sit under a parent object, since parent is read without a
            // null check.
            Renderer rendererDest = dest.transform.parent.GetComponent<Renderer>();
            Renderer rendererSrc = src.transform.parent.GetComponent<Renderer>();

            if (rendererDest && rendererSrc)
            {
                rendererDest.enabled = rendererSrc.enabled;
            }



        }
        if (dest && src)
        {
            dest.gameObject.SetActive(src.gameObject.activeSelf);
        }
    }

    public void ChangeBoyShoe(string i)
    {
        // Only the left shoe file is loaded; the callback hands shoeR the same Sprite instance, so
        // both shoes draw from one texture.
        string url = "Dressup/Boy/Shoe/shoes_" + i + "_l.png";
        // The callback also runs after a failed load, with a null texture, so shoeR is still set
        // to whatever shoeL holds then.
        StartCoroutine(LoadTextureAndReplace(url, shoeL, (t) =>
        {
            shoeR.sprite = shoeL.sprite;
        }));
    }

    public void ChangeBoyCloth(string i)
    {
        string url = "Dressup/Boy/Body/top_" + i + "_body.png";
        // Choosing a top switches the boy from one-piece to separates. This callback hides the
        // one-piece body, arms, hip and legs, and the arm callbacks below hide the one-piece
        // forearms. The texture argument is ignored, so the switch happens even if the file failed
        // to load.
        StartCoroutine(LoadTextureAndReplace(url, body, (obj) =>
        {
            body.gameObject.SetActive(true);
            oneBody.gameObject.SetActive(false);
            oneArmL.gameObject.SetActive(false);
            oneArmR.gameObject.SetActive(false);
            oneHip.gameObject.SetActive(false);
            oneLegL.gameObject.SetActive(false);
            oneLegR.gameObject.SetActive(false);
            oneForeLegL.gameObject.SetActive(false);
            oneForeLegR.gameObject.SetActive(false);
            // Separate trousers are shown only if a hip sprite is already loaded; the hip's parent
            // renderer is disabled while they show and enabled when there are none.
            if (hip.sprite != null)
            {
                hip.gameObject.SetActive(true);
                legL.gameObject.SetActive(true);
                legR.gameObject.SetActive(true);
                hip.transform.parent.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                hip.transform.parent.GetComponent<Renderer>().enabled = true;
            }
        }));
        url = "Dressup/Boy/Body/top_" + i + "_arm_l.png";
        StartCoroutine(LoadTextureAndReplace(url, armL, (obj) =>
        {
            armL.gameObject.SetActive(true);
            oneArmL.gameObject.SetActive(false);
            oneForeArmL.gameObject.SetActive(false);
        }));
        url = "Dressup/Boy/Body/top_" + i + "_arm_r.png";
        StartCoroutine(LoadTextureAndReplace(url, armR, (obj) =>
        {
            armR.gameObject.SetActive(true);
            oneArmR.gameObject.SetActive(false);
            oneForeArmR.gameObject.SetActive(false);
        }));
    }

    public void ChangeBoyHip(string i)
    {
        string url = "Dressup/Boy/Hip/top_" + i + "_hip.png";
        // Picking bottoms also hides the one-piece upper parts; the separate top and arms are
        // switched on only if a body sprite exists, otherwise they keep their current state.
        StartCoroutine(LoadTextureAndReplace(url, hip, (t) =>
        {
            hip.gameObject.SetActive(true);
            hip.transform.parent.GetComponent<Renderer>().enabled = false;
            oneBody.gameObject.SetActive(false);
            oneArmL.gameObject.SetActive(false);
            oneArmR.gameObject.SetActive(false);
            oneHip.gameObject.SetActive(false);
            oneForeArmL.gameObject.SetActive(false);
            oneForeArmR.gameObject.SetActive(false);
            if (body.sprite != null)
            {
                body.gameObject.SetActive(true);
                armL.gameObject.SetActive(true);
                armR.gameObject.SetActive(true);
            }

        }));
        url = "Dressup/Boy/Hip/top_" + i + "_leg_l.png";
        StartCoroutine(LoadTextureAndReplace(url, legL, (obj) =>
        {
            legL.gameObject.SetActive(true);
            oneLegL.gameObject.SetActive(false);
            oneForeLegL.gameObject.SetActive(false);
        }));
        url = "Dressup/Boy/Hip/top_" + i + "_leg_r.png";
        StartCoroutine(LoadTextureAndReplace(url, legR, (obj) =>
        {
            legR.gameObject.SetActive(true);
            oneLegR.gameObject.SetActive(false);
            oneForeLegR.gameObject.SetActive(false);
        }));
    }

    public void ChangeBoyOnepiece(string i)
    {
        string url = "Dressup/Boy/One/onepiece_" + i + "_body.png";
        // The nine parts load independently, and each one-piece part replaces its separate
        // counterpart as soon as its own file arrives, so for a moment both sets can be visible.
        // The forearms and forelegs have no separate counterpart to hide.
        StartCoroutine(LoadTextureAndReplace(url, oneBody, (obj) =>
        {
            oneBody.gameObject.SetActive(true);
            body.gameObject.SetActive(false);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_arm_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneArmL, (obj) =>
        {
            oneArmL.gameObject.SetActive(true);
            armL.gameObject.SetActive(false);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_arm_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneArmR, (obj) =>
        {
            oneArmR.gameObject.SetActive(true);
            armR.gameObject.SetActive(false);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_forearm_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeArmL, (obj) =>
        {
            oneForeArmL.gameObject.SetActive(true);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_forearm_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeArmR, (obj) =>
        {
            oneForeArmR.gameObject.SetActive(true);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_leg_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneLegL, (obj) =>
        {
            oneLegL.gameObject.SetActive(true);
            legL.gameObject.SetActive(false);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_leg_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneLegR, (obj) =>
        {
            oneLegR.gameObject.SetActive(true);
            legR.gameObject.SetActive(false);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_foreleg_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeLegL, (obj) =>
        {
            oneForeLegL.gameObject.SetActive(true);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_foreleg_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeLegR, (obj) =>
        {
            oneForeLegR.gameObject.SetActive(true);
        }));
        url = "Dressup/Boy/One/onepiece_" + i + "_hip.png";
        StartCoroutine(LoadTextureAndReplace(url, oneHip, (obj) =>
        {
            oneHip.gameObject.SetActive(true);
            // As in ChangeBoyHip, showing a hip piece disables the hip's parent renderer.
            hip.transform.parent.GetComponent<Renderer>().enabled = false;
            hip.gameObject.SetActive(false);
        }));
    }

    // girl
    public void ChangeGirlShoe(string i)
    {
        string url = "Dressup/Girl/Shoe/r_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, shoeL, (t) =>
        {
            shoeR.sprite = shoeL.sprite;
        }));
    }

    public void ChangeGirlCloth(string i, bool showHip = true)
    {
        // Girl tops, bottoms and dresses all load into the same one slots, so they overwrite each
        // other; girlCloth is stored before the load so ChangeGirlHip can reapply it later.
        girlCloth = i;
        string url = "Dressup/Girl/Body/cloth" + i + "_body.png";
        StartCoroutine(LoadTextureAndReplace(url, oneBody, (t) =>
        {
            // Once the top arrives, a chosen bottom is reloaded with showCloth false, which
            // refills leg slots that a dress may have overwritten and keeps the two methods from
            // calling each other endlessly. Example: ChangeGirlCloth("3") with girlHip "2" calls
            // ChangeGirlHip("2", false), whose callback sees showCloth false and girlCloth "3" and
            // stops there. With no bottom chosen, the hip and leg slots are cleared and the hip's
            // parent renderer is shown again.
            if (showHip && !girlHip.Equals("0"))
            {
                ChangeGirlHip(girlHip, false);
            }
            else if (girlHip.Equals("0"))
            {
                DestorySprite(oneHip);
                DestorySprite(oneLegL);
                DestorySprite(oneLegR);
                DestorySprite(oneForeLegL);
                DestorySprite(oneForeLegR);
                oneHip.transform.parent.GetComponent<Renderer>().enabled = true;
            }
        }));
        url = "Dressup/Girl/Body/cloth" + i + "_arm_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneArmL));
        url = "Dressup/Girl/Body/cloth" + i + "_arm_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneArmR));
        url = "Dressup/Girl/Body/cloth" + i + "_forearm_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeArmL));
        url = "Dressup/Girl/Body/cloth" + i + "_forearm_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeArmR));
    }

    public void ChangeGirlHip(string i, bool showCloth = true)
    {

        girlHip = i;
        string url = "Dressup/Girl/Hip/cloth" + i + "_hip.png";
        StartCoroutine(LoadTextureAndReplace(url, oneHip, (t) =>
        {
            // The mirror of ChangeGirlCloth's handshake: a chosen top is reloaded once with
            // showCloth false, and with no top chosen the upper slots are cleared.
            oneHip.transform.parent.GetComponent<Renderer>().enabled = false;
            if (showCloth && !girlCloth.Equals("0"))
            {
                ChangeGirlCloth(girlCloth, false);
            }
            else if (girlCloth.Equals("0"))
            {

                DestorySprite(oneBody);
                DestorySprite(oneArmL);
                DestorySprite(oneArmR);
                DestorySprite(oneForeArmL);
                DestorySprite(oneForeArmR);
            }
        }));
        url = "Dressup/Girl/Hip/cloth" + i + "_leg_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneLegL));
        url = "Dressup/Girl/Hip/cloth" + i + "_leg_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneLegR));
        url = "Dressup/Girl/Hip/cloth" + i + "_foreleg_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeLegL));
        url = "Dressup/Girl/Hip/cloth" + i + "_foreleg_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeLegR));
    }

    public void ChangeGirlOnepiece(string i)
    {
        // girlCloth and girlHip are left unchanged, so a later top or bottom choice still reloads
        // the other half over the dress.
        string url = "Dressup/Girl/One/dress" + i + "_body.png";
        StartCoroutine(LoadTextureAndReplace(url, oneBody, (t) =>
        {

        }));
        url = "Dressup/Girl/One/dress" + i + "_arm_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneArmL));
        url = "Dressup/Girl/One/dress" + i + "_arm_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneArmR));
        url = "Dressup/Girl/One/dress" + i + "_forearm_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeArmL));
        url = "Dressup/Girl/One/dress" + i + "_forearm_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneForeArmR));
        url = "Dressup/Girl/One/dress" + i + "_leg_l.png";
        StartCoroutine(LoadTextureAndReplace(url, oneLegL));
        url = "Dressup/Girl/One/dress" + i + "_leg_r.png";
        StartCoroutine(LoadTextureAndReplace(url, oneLegR));
        url = "Dressup/Girl/One/dress" + i + "_hip.png";
        StartCoroutine(LoadTextureAndReplace(url, oneHip, (t) =>
        {
            oneHip.transform.parent.GetComponent<Renderer>().enabled = false;
        }));

        // Cleared right away, before any dress part arrives, since no dress file is loaded into
        // the foreleg slots.
        DestorySprite(oneForeLegL);
        DestorySprite(oneForeLegR);
    }

    private void DestorySprite(SpriteRenderer sr)
    {
        // Only a sprite that has a texture and is not packed gets destroyed and unassigned; a
        // packed sprite stays on the renderer. sr itself must be non-null.
        if (sr.sprite && sr.sprite.texture && !sr.sprite.packed)
        {
            // DestroyImmediate frees the texture and sprite at once rather than at the end of the
            // frame.
            DestroyImmediate(sr.sprite.texture, false);
            DestroyImmediate(sr.sprite, false);
            sr.sprite = null;
        }
    }

    private IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        // Yielding the WWW suspends the coroutine until the download finishes.
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // The old sprite is dropped before the error check, so a failed load leaves the slot
            // without its previous image. A destroyed runtime sprite then tests as null until a
            // new one is assigned, while a packed sprite is only unassigned.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            else
            {
                sr.sprite = null;
            }

            if (www.error == null || www.error.Length == 0)
            {
                // Clamp keeps the edge pixels from wrapping around to the opposite border when
                // sampled.
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;


                // The sprite covers the whole image, with a centered pivot, 100 pixels per unit
                // and a FullRect mesh; a 200 x 300 image becomes a 2 x 3 unit sprite pivoted at
                // its middle.
                sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                // SetSpriteFromSaved copies this path-based name onto its duplicated texture.
                texture.name = url;
                if (callBack != null)
                {
                    callBack(texture);

                }
            }
            else if (callBack != null)
            {
                callBack(null);
            }

        }

        // The WWW is disposed after the callback has run, whether or not the load succeeded.
        www.Dispose();
    }
}
