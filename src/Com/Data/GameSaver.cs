/*
 * Saves a game by turning the running state into a GameSaveFile, serializing it to XML, encrypting
 * it with AESEncryption under GameRootManager.IN.ROOT_CODE and writing the bytes to disk. Loading
 * reads the bytes, decrypts and deserializes them. The one-argument LoadFromFile then hands the
 * result to LoadSaveDataForGame, which writes values back into RuntimeGame.inst's player and
 * rebuilds each store's clients, candidates, clerks, fired clerks and widgets. Saved stores are
 * matched to player.playerStoreData.storeList by index, so both sides need that list in the same
 * order. LoadPreviewFromFile decrypts the whole file but returns only the name and time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Com.Core;

namespace Com.Data
{
    public class GameSaver
    {
        /// <summary>
        /// Builds the snapshot, serializes it into memory, encrypts the text and replaces any file
        /// at the path. The returned object has already been through Dispose, so its commonProduct
        /// and savedStores are null, while the screenshot and the other fields remain.
        /// </summary>
        public static GameSaveFile SaveToFile(string file) //将游戏数据保存至
        {
            XmlSerializer serializer = new XmlSerializer(typeof(GameSaveFile));
            MemoryStream stream = new MemoryStream();

            GameSaveFile saveFile = CreateFileSaveObject();
            serializer.Serialize(new StreamWriter(stream, Encoding.UTF8), saveFile);
            // MemoryStream.ToArray still returns the written bytes after Close, so closing here
            // does not lose the XML.
            stream.Close();
            saveFile.Dispose();

            string xml = Encoding.UTF8.GetString(stream.ToArray());
            byte[] encrypted = AESEncryption.AESEncrypt(xml, GameRootManager.IN.ROOT_CODE);

            if (File.Exists(file))
            {
                File.Delete(file);
            }
            File.WriteAllBytes(file, encrypted);

            return saveFile;
        }

        /// <summary>
        /// Returns false when the file is missing, or when deserializing or applying the data
        /// throws. Reading and decrypting sit outside the try, so an exception there reaches the
        /// caller. If LoadSaveDataForGame throws partway, the values it has already written to the
        /// game stay.
        /// </summary>
        public static bool LoadFromFile(string file) //读取游戏数据
        {
            if (!File.Exists(file))
            {
                return false;
            }

            byte[] bytes = File.ReadAllBytes(file);
            bytes = AESEncryption.AESDecrypt(bytes, GameRootManager.IN.ROOT_CODE);
            MemoryStream stream = new MemoryStream(bytes);

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GameSaveFile));
                var saveFile = serializer.Deserialize(stream) as GameSaveFile;

                LoadSaveDataForGame(saveFile);
                stream.Close();
            }
            catch (Exception)
            {
                stream.Close();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only decrypts and deserializes, leaving game state untouched. Every failure, decryption
        /// included, is logged and gives false with saveFile still null.
        /// </summary>
        public static bool LoadFromFile(string file, out Data.GameSaveFile saveFile)
        {
            saveFile = null;
            if (!File.Exists(file))
            {
                return false;
            }

            byte[] bytes = File.ReadAllBytes(file);

            // Created up front so the catch block has a stream to close when decryption throws
            // before the reassignment below.
            MemoryStream stream = new MemoryStream();

            try
            {
                stream = new MemoryStream(AESEncryption.AESDecrypt(bytes, GameRootManager.IN.ROOT_CODE));
                XmlSerializer serializer = new XmlSerializer(typeof(GameSaveFile));
                saveFile = serializer.Deserialize(XmlReader.Create(stream)) as GameSaveFile;
                stream.Close();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
                stream.Close();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decrypting needs the whole file, so the whole save is deserialized. A missing file, a
        /// failed decryption or parse, or a save without a user gives false and a null preview.
        /// </summary>
        public static bool LoadPreviewFromFile(string file, out GameSaveFilePreview preview) //读取游戏预览
        {
            if (File.Exists(file))
            {
                // The file is decrypted as SaveToFile wrote it, and only the user name and create
                // time are kept.
                FileStream stream = new FileStream(file, FileMode.Open);
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(GameSaveFile));
                    byte[] bytes = AESEncryption.AESDecrypt(new BinaryReader(stream).ReadBytes((int)stream.Length), GameRootManager.IN.ROOT_CODE);
                    GameSaveFile saveFile = serializer.Deserialize(new MemoryStream(bytes)) as GameSaveFile;

                    preview = new GameSaveFilePreview();
                    preview.name = saveFile.user.name;
                    preview.createTime = saveFile.createTime;
                    saveFile = null;

                    stream.Close();
                }
                catch (Exception)
                {
                    stream.Close();
                    preview = null;
                    return false;
                }
            }
            else
            {
                preview = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads everything from RuntimeGame.inst, so it needs a running game with a player and a
        /// preview camera that renders into a target texture.
        /// </summary>
        static GameSaveFile CreateFileSaveObject()
        {
            Player player = RuntimeGame.inst.player;
            GameSaveFile saveFile = new GameSaveFile();
            saveFile.createTime = DateTime.Now;

            //保存截图
            UnityEngine.Camera captureCamera = RuntimeGame.inst.previewCamera;
            UnityEngine.RenderTexture currentRT = captureCamera.targetTexture;

            // ReadPixels copies from the active render texture, so the camera's target is made
            // active first. The PNG bytes are kept and the temporary texture is destroyed at once.
            UnityEngine.RenderTexture.active = currentRT;

            UnityEngine.Texture2D imageOverview = new UnityEngine.Texture2D(currentRT.width, currentRT.height);
            imageOverview.ReadPixels(new UnityEngine.Rect(0, 0, currentRT.width, currentRT.height), 0, 0);
            imageOverview.Apply();

            byte[] bytes = imageOverview.EncodeToPNG();
            saveFile.preview = bytes;
            UnityEngine.Object.DestroyImmediate(imageOverview);

            saveFile.user = GameRootManager.IN.user;
            saveFile.gameTime = RuntimeGame.inst.gameTime;
            saveFile.activeStoteName = player.store.name;
            saveFile.storeClerkCloth = player.storeClerkCloth;
            saveFile.money = player.money;
            saveFile.happy = player.happy;
            saveFile.redHeart = player.redHeart;
            saveFile.clean = player.clean;

            saveFile.commonProduct = player.commonStorage.data;
            saveFile.decorateStorage = player.decorateStorage;
            saveFile.equipShop = player.equipShop;
            saveFile.gameMission = player.storeMission;

            saveFile.savedStores = new List<SavedStore>();

            // One SavedStore is added per store, in list order, and LoadSaveDataForGame pairs them
            // back by that same index.
            for (int i = 0; i < player.playerStoreData.storeList.Count; i++)
            {
                PlayerStore store = player.playerStoreData.storeList[i];
                SavedStore savedStore = new SavedStore();
                saveFile.savedStores.Add(savedStore);

                savedStore.data = store.data; //店铺数据

                //存储客人
                savedStore.clients = new List<ClientAIFeature>();
                savedStore.clientAgents = new List<AStarAgentFeature>();
                // Client data and agent data go in at the same index j, and loading reads
                // clientAgents[j] together with clients[j].
                for (int j = 0; j < store.clientList.Count; j++) //有j个客人
                {
                    ClientAI ai = store.clientList[j];
                    savedStore.clients.Add(ai.data); //AI客人数据
                    savedStore.clientAgents.Add(ai.agent.data); //客人行为数据
                }

                //存储候补
                savedStore.candidates = new List<SavedClerk>();
                // Candidate slots form an array that can hold nulls. Empty slots are skipped and
                // slot records the array index, so [null, A, B] saves A with slot 1 and B with
                // slot 2, and loading puts them back in those slots.
                for (int c = 0; c < store.employeeManager.candidate.Length; c++)
                {
                    var candidate = store.employeeManager.candidate[c];
                    if (candidate != null)
                    {
                        SavedClerk clerk = new SavedClerk();
                        savedStore.candidates.Add(clerk);
                        clerk.slot = c;
                        clerk.clerkFeature = candidate.clerk.data;
                        clerk.agentFeature = candidate.clerk.agent.data;
                        clerk.aiFeature = candidate.clerk.cacheAI.data;
                    }
                }

                //存储员工
                savedStore.clerks = new List<SavedClerk>();
                // Here slot is the index in the clerks list. On load it only sets employSlot, and
                // clerks are re-added in saved order.
                for (int n = 0; n < store.employeeManager.clerks.Count; n++)
                {
                    var clk = store.employeeManager.clerks[n];
                    if (clk != null)
                    {
                        SavedClerk clerk = new SavedClerk();
                        savedStore.clerks.Add(clerk);
                        clerk.slot = n;
                        clerk.clerkFeature = clk.clerk.data;
                        clerk.agentFeature = clk.clerk.agent.data;
                        clerk.aiFeature = clk.clerk.cacheAI.data;
                    }
                }

                savedStore.firedClerks = new List<SavedClerk>();
                // Fired clerks are stored the same way as hired ones, with slot taken from their
                // index in firedClerk.
                for (int c = 0; c < store.employeeManager.firedClerk.Count; c++)
                {
                    var fired = store.employeeManager.firedClerk[c];
                    if (fired != null)
                    {
                        SavedClerk clerk = new SavedClerk();
                        savedStore.firedClerks.Add(clerk);
                        clerk.slot = c;
                        clerk.clerkFeature = fired.clerk.data;
                        clerk.agentFeature = fired.clerk.agent.data;
                        clerk.aiFeature = fired.clerk.cacheAI.data;
                    }
                }

                //存储设施
                savedStore.widgets = new List<WidgetFeature>();
                for (int c = 0; c < store.widgetsManager.widgets.Count; c++)
                {
                    StoreWidgetManager.Widget widget = store.widgetsManager.widgets[c];
                    // WidgetFeature.CreateFeature turns each live widget into its serializable
                    // form, which loading feeds back through InitOnLoad.
                    savedStore.widgets.Add(WidgetFeature.CreateFeature(widget));
                }
            }

            return saveFile;
        }

        /// <summary>
        /// Needs RuntimeGame.inst with a player whose storeList has no more stores than
        /// file.savedStores, since store i reads savedStores[i]. Player fields are set first, then
        /// each store is rebuilt in turn.
        /// </summary>
        public static void LoadSaveDataForGame(GameSaveFile file) //读取游戏
        {
            Player player = RuntimeGame.inst.player;

            //初始化游戏数据
            GameRootManager.IN.user = file.user;
            RuntimeGame.inst.gameTime = file.gameTime;
            player.storeClerkCloth = file.storeClerkCloth;
            player.money = file.money;
            player.happy = file.happy;
            player.redHeart = file.redHeart;
            player.clean = file.clean;

            player.commonStorage.data = file.commonProduct;
            player.decorateStorage = file.decorateStorage;
            for (int i = 0; i < file.decorateStorage.groups.Count; i++)
            {
                file.decorateStorage.groups[i].GetActiveObject();
            }
            player.equipShop = file.equipShop;
            player.storeClerkCloth = file.storeClerkCloth;
            player.storeMission = file.gameMission;

            // When the loaded mission list has at least 24 entries, "101" in the comment of the
            // entry at index 23 is replaced with "102". Shorter lists are left unchanged.
            if (player.storeMission.missions.Count > 23)
                player.storeMission.missions[23].comment = player.storeMission.missions[23].comment.Replace(
                    "101", "102");

            for (int i = 0; i < player.playerStoreData.storeList.Count; i++)
            {
                PlayerStore store = player.playerStoreData.storeList[i];
                var saveStore = file.savedStores[i];
                store.data = saveStore.data;

                // Only stores that are both available and owned are activated. The background flag
                // is read before Active(), so the saved value is the one applied even if Active()
                // changes store.data.
                if (store.data.isAvailable && store.data.isOwn)
                {
                    bool isBackground = store.data.isRunInBackground;

                    store.Active();
                    store.RunInBackground(isBackground);
                }

                //初始化客人
                store.clientList = new List<ClientAI>();
                for (int j = 0; j < saveStore.clients.Count; j++)
                {
                    ClientAIFeature feature = saveStore.clients[j];
                    AStarAgentFeature agentFeature = saveStore.clientAgents[j];

                    //初始化客人模型（AI数据、客人行为数据、模型数据）
                    ClientAI ai = new ClientAI();
                    // The character set is taken from store.settingGroup.characters at the saved
                    // characterSetIndex, so that index must exist in the current settings.
                    ai.Initialize(store, feature.characterSetIndex, feature.status, feature.isMan, feature.meshSkinType, feature.meshMouthType,
                        feature.meshEyeType, store.settingGroup.characters[feature.characterSetIndex]);

                    //初始化客人模型（AI数据、客人行为数据、模型数据）
                    ai.data.takedProduct.Init(store);
                    ai.LoadFeature(feature, agentFeature);

                    store.clientList.Add(ai);
                }

                //初始化候补
                store.employeeManager.candidate = new EmployeeManager.Employee[3];
                for (int j = 0; j < saveStore.candidates.Count; j++)
                {
                    SavedClerk sc = saveStore.candidates[j];
                    ClerkFeature feature = sc.clerkFeature;
                    Clerk clerk = new Clerk(store, feature.level, feature.status, feature.isMan, feature.skinType, feature.mouthType, feature.eyeType);
                    EmployeeManager.Employee em = new EmployeeManager.Employee();
                    em.employSlot = sc.slot;
                    em.clerk = clerk; //员工
                    // Candidates always run in the background. Unlike hired and fired clerks, they
                    // skip InitClerkState and ignore the store's background flag.
                    clerk.RunInBackground(true);

                    em.clerk.LoadFeature(feature, sc.agentFeature, sc.aiFeature);

                    store.employeeManager.candidate[sc.slot] = em;
                }

                //初始化员工
                store.employeeManager.clerks = new List<EmployeeManager.Employee>();
                for (int j = 0; j < saveStore.clerks.Count; j++)
                {
                    SavedClerk sc = saveStore.clerks[j];
                    ClerkFeature feature = sc.clerkFeature;
                    Clerk clerk = new Clerk(store, feature.level, feature.status, feature.isMan, feature.skinType, feature.mouthType, feature.eyeType);
                    clerk.InitClerkState();
                    EmployeeManager.Employee em = new EmployeeManager.Employee();
                    em.employSlot = sc.slot;
                    em.clerk = clerk; //员工
                    clerk.RunInBackground(store.data.isRunInBackground);

                    em.clerk.LoadFeature(feature, sc.agentFeature, sc.aiFeature);
                    store.employeeManager.clerks.Add(em);
                }

                store.employeeManager.firedClerk = new List<EmployeeManager.Employee>();
                for (int j = 0; j < saveStore.firedClerks.Count; j++)
                {
                    SavedClerk sc = saveStore.firedClerks[j];
                    ClerkFeature feature = sc.clerkFeature;
                    Clerk clerk = new Clerk(store, feature.level, feature.status, feature.isMan, feature.skinType, feature.mouthType, feature.eyeType);
                    clerk.InitClerkState();
                    EmployeeManager.Employee em = new EmployeeManager.Employee();
                    em.employSlot = sc.slot;
                    em.clerk = clerk; //员工
                    clerk.RunInBackground(store.data.isRunInBackground);
                    em.clerk.LoadFeature(feature, sc.agentFeature, sc.aiFeature);
                    store.employeeManager.firedClerk.Add(em);
                }

                //初始化设施
                store.widgetsManager.widgets = new List<StoreWidgetManager.Widget>();
                for (int j = 0; j < saveStore.widgets.Count; j++)
                {
                    WidgetFeature feature = saveStore.widgets[j];
                    StoreWidgetManager.Widget widget = new StoreWidgetManager.Widget();
                    // InitOnLoad takes the colours as one six-value array, main RGB then line RGB,
                    // so mainColor and lineColor each need at least three entries.
                    widget.InitOnLoad(store, feature, feature.direction, new float[]
                    {
                        feature.mainColor[0], feature.mainColor[1], feature.mainColor[2], feature.lineColor[0], feature.lineColor[1], feature.lineColor[2]
                    });
                    widget.decorateObject.UpdateItemPlacement();
                    store.widgetsManager.widgets.Add(widget);
                }

                // Runs once per store, after all of that store's widgets have been rebuilt and
                // placed.
                store.UpdateAstarMap();
            }

            // Dispose nulls only the file's fields; player.commonStorage.data keeps the list
            // assigned above.
            file.Dispose();
        }
    }
}
