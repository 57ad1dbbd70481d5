using UnityEngine;
using System.Collections.Generic;
using Com.Data.Pool;

/// <summary>
/// Brings a store's customers in, one every interval seconds of game time, at the street map's
/// 出生点. Saved with the store (StoreFeature.clientSpawner), so only its public fields are state.
/// CalculateSpawnConfig, each new day and when the store is bought, works out the day's rate and
/// which customers come:
/// - customers a day = population / 500 x consumptivePower / 5000 x (1 + player happy / maxHappy),
///   e.g. 12000 people, power 3000, happy 0: 14.4 a day, one every 20.8 s of a 300 s day;
/// - each CharacterSet of the store's CharacterGroup comes only once the player's happy reaches
///   its condition and while CharacterCreator has a model for its status and gender; its chance
///   is its people (a percent share) plus the 人气 the store's decorations add for its status
///   (Widget.AddBuildNumber), and at most number of its kind (0: no limit) are in the store at once.
/// UpdateSpawn, every frame, counts down faster by the store's advert effect (effect 0.5: 1.5 times
/// as many customers).
/// </summary>
[System.Serializable]
public class ClientSpawner
{
    /// <summary>
    /// Seconds of game time in one day (RuntimeGame shows gameTime % 300 as the clock).
    /// </summary>
    public const float DAY_TIME = 300f;

    public float clientsPerDay;
    /// <summary>
    /// Seconds of game time between two customers; 0 while nobody comes.
    /// </summary>
    public float interval;
    /// <summary>
    /// Seconds left until the next customer.
    /// </summary>
    public float nextSpawnTime;
    /// <summary>
    /// The chance of each CharacterSet, by its index in the store's CharacterGroup.
    /// </summary>
    public List<float> weights = new List<float>();

    public ClientSpawner()
    {
    }

    public void CalculateSpawnConfig(PlayerStore store)
    {
        weights.Clear();
        clientsPerDay = 0;
        interval = 0;
        CharacterSettingData.CharacterGroup group = store.settingGroup;
        if (group == null)
        {
            return;
        }
        int happy = RuntimeGame.inst.player.happy;
        CharacterCreator creator = CharacterCreator.IN;
        float total = 0;
        for (int i = 0; i < group.characters.Count; i++)
        {
            CharacterSettingData.CharacterSet set = group.characters[i];
            float weight = 0;
            if (happy >= set.condition && creator.ContainsCharacterSetting(set.status, set.isMan))
            {
                weight = set.people;
                for (int k = 0; k < store.widgetsManager.widgets.Count; k++)
                {
                    weight += store.widgetsManager.widgets[k].AddBuildNumber(set.status);
                }
            }
            weights.Add(weight);
            total += weight;
        }
        if (total <= 0)
        {
            return;
        }
        StoreFeature data = store.data;
        clientsPerDay = data.population / 500f * (data.consumptivePower / 5000f) * (1f + happy / (float)Mathf.Max(1, data.maxHappy));
        if (clientsPerDay <= 0)
        {
            clientsPerDay = 0;
            return;
        }
        interval = DAY_TIME / clientsPerDay;
        if (nextSpawnTime > interval)
        {
            nextSpawnTime = interval;
        }
    }

    public void UpdateSpawn(PlayerStore store)
    {
        if (interval <= 0 || store.settingGroup == null)
        {
            return;
        }
        nextSpawnTime -= Timer.deltaTime * (1f + store.data.advertEffect.effectValue);
        if (nextSpawnTime > 0)
        {
            return;
        }
        nextSpawnTime += interval;
        int index = PickCharacterSet(store);
        if (index >= 0)
        {
            Spawn(store, index);
        }
    }

    /// <summary>
    /// A set drawn by weight among those not at their number limit, or -1.
    /// </summary>
    int PickCharacterSet(PlayerStore store)
    {
        List<CharacterSettingData.CharacterSet> sets = store.settingGroup.characters;
        int count = Mathf.Min(weights.Count, sets.Count);
        float[] chances = new float[count];
        float total = 0;
        for (int i = 0; i < count; i++)
        {
            if (weights[i] <= 0)
            {
                continue;
            }
            if (sets[i].number > 0)
            {
                int inStore = 0;
                for (int k = 0; k < store.clientList.Count; k++)
                {
                    if (store.clientList[k].data.characterSetIndex == i)
                    {
                        inStore++;
                    }
                }
                if (inStore >= sets[i].number)
                {
                    continue;
                }
            }
            chances[i] = weights[i];
            total += weights[i];
        }
        if (total <= 0)
        {
            return -1;
        }
        float roll = Random.value * total;
        int last = -1;
        for (int i = 0; i < count; i++)
        {
            if (chances[i] <= 0)
            {
                continue;
            }
            last = i;
            roll -= chances[i];
            if (roll < 0)
            {
                return i;
            }
        }
        return last;
    }

    /// <summary>
    /// A customer from the ObjectPool with a random face, set up at the 出生点 and added to the
    /// store's clients.
    /// </summary>
    void Spawn(PlayerStore store, int index)
    {
        CharacterSettingData.CharacterSet set = store.settingGroup.characters[index];
        CharacterCreator creator = CharacterCreator.IN;
        int skin = Random.Range(0, creator.TEX_Body.Length);
        int mouth = Random.Range(0, creator.TEX_Mouth.Length);
        int eye = set.isMan ? Random.Range(0, creator.TEX_Eye_Man.Length) : Random.Range(0, creator.TEX_Eye_Women.Length);

        ClientAI ai = null;
        ObjectPool pool = Singleton<ObjectPool>.IN;
        if (pool != null)
        {
            ai = pool.SpawnObject<ClientAI>();
        }
        if (ai == null)
        {
            ai = new ClientAI();
        }
        ai.Initialize(store, index, set.status, set.isMan, skin, mouth, eye, set);
        store.clientList.Add(ai);
    }
}
