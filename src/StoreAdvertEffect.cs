/*
 * Tracks active advertising effects, each with a strength and a remaining time. effectValue sums
 * the strengths of all current effects, and SetEffect appends one without merging by name. Update
 * runs once per frame. While any effect is active it shows the glowing advert sprite on the fourth
 * toolbar button and, when the advert menu is open, on the menu logo. It also counts each effect
 * down by the frame time and drops expired ones. When the last effect expires, it resets the
 * button and the logo.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StoreAdvertEffect {
    [System.Serializable]
    public class Effect {
        public string name;
        public float effect;
        public float time;
    }

    public List<Effect> effects = new List<Effect>();

    /// <summary>
    /// Effects of 0.2 and 0.3 give 0.5; an empty list gives 0.
    /// </summary>
    public float effectValue {
        get {
            float val = 0;
            if (effects.Count > 0) {
                for (int i = 0; i < effects.Count; i++) {
                    Effect e = effects[i];
                    val += e.effect;
                }
            }
            return val;
        }
    }

	/// <summary>
	/// Effects with the same name stack, and each keeps its own timer.
	/// </summary>
	public void SetEffect (string name, float effect, float time) {
        effects.Add(new Effect() { 
            name = name,
            effect = effect,
            time = time,
        });
	}

    public void Update() {
        if (effects.Count > 0) {
            RuntimeGame.inst.menuUI.SP_Toolbar[3].spriteName = "广告_发光的广告按钮";
            RuntimeGame.inst.menuUI.SP_Toolbar[3].MakePixelPerfect();
            if (RuntimeGame.inst.storeAdvertMenuUI.isActive) {
                RuntimeGame.inst.menuUI.SP_MenuLogo.spriteName = "广告_发光的广告按钮";
                RuntimeGame.inst.menuUI.SP_MenuLogo.MakePixelPerfect();
            }
            for (int i = 0; i < effects.Count; i++) {
                Effect e = effects[i];
                // An effect with 0.5 left and a frame time of 0.6 reaches -0.1 and is removed
                // below on this frame.
                e.time -= Timer.deltaTime;
            }

            effects.RemoveAll(o => o.time <= 0);

            // The reset runs only on the frame the list empties, since Update does nothing while
            // there are no effects.
            if(effects.Count == 0) {
                RuntimeGame.inst.menuUI.SP_Toolbar[3].GetComponent<UISimplyButton>().Default();
                if (RuntimeGame.inst.storeAdvertMenuUI.isActive) {
                    RuntimeGame.inst.menuUI.SP_MenuLogo.spriteName = "广告Normal";
                    RuntimeGame.inst.menuUI.SP_MenuLogo.MakePixelPerfect();
                }
            }
        }
    }
}
