/*
 * Records, for each child model, the placement of its first child in a list of
 * DecorateModelSetting keyed by name, and copies those values into the running game's manager.
 * UpdateSetting fills the list from the hierarchy. UpdateModelSetting pushes entries with matching
 * names to RuntimeGame.inst.decorateModelManager, and Find looks entries up by name.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class DecorateModelManager : MonoBehaviour {
    /// <summary>
    /// Each flag carries a CallFunction attribute naming one of the two update methods below; this
    /// class never reads the flag values.
    /// </summary>
    [CallFunction("UpdateSetting", "Update Setting")]
    [SerializeField]
    bool CALL_UpdateSetting;
    [CallFunction("UpdateModelSetting", "Update Model Setting")]
    [SerializeField]
    bool CALL_UpdateModelSetting;

    public List<DecorateModelSetting> setting = new List<DecorateModelSetting>();

    /// <summary>
    /// Linear scan that returns the first entry with an equal name, or null when none matches.
    /// </summary>
    public DecorateModelSetting Find(string name) {
        for (int i = 0; i < setting.Count; ++i) {
            DecorateModelSetting set = setting[i];
            if (set.name == name) {
                return set;
            }
        }
        return null;
    }

    /// <summary>
    /// Appends without clearing, so each run adds one more entry per child. Every direct child must
    /// have at least one child of its own; that child's local position, world rotation and world
    /// scale are what get stored.
    /// </summary>
    public void UpdateSetting() {
        for (int i = 0; i < transform.childCount; ++i) {
            var modelRoot = transform.GetChild(i);
            var setting = new DecorateModelSetting();
            setting.name = modelRoot.name;

            var model = modelRoot.transform.GetChild(0);
            setting.rootLocalPosition = model.localPosition;
            setting.eulerAngles = model.eulerAngles;
            setting.scale = model.lossyScale;

            this.setting.Add(setting);
        }
    }

    /// <summary>
    /// For each entry in the runtime manager, every entry here with the same name overwrites its
    /// position, rotation and scale, so with duplicate names here the last one wins.
    /// </summary>
    void UpdateModelSetting() {
        DecorateModelManager dec = RuntimeGame.inst.decorateModelManager;
        for (int i = 0; i < dec.setting.Count; ++i) {
            for (int j = 0; j < setting.Count; ++j) {
                if (dec.setting[i].name == setting[j].name) {
                    dec.setting[i].rootLocalPosition = setting[j].rootLocalPosition;
                    dec.setting[i].eulerAngles = setting[j].eulerAngles;
                    dec.setting[i].scale = setting[j].scale;
                }
            }
        }
    }

}
