using UnityEngine;
using Xunit;

// The store adverts (J16) and the missions with their rewards (J17), played from the toolbar.
public class AdvertMissionTests
{
    [Fact]
    public void AnAdvertIsPaidBoostsTheStoreWhileItLastsAndEnds()
    {
        RuntimeGame game = Play.Game();
        Player player = game.player;
        PlayerStore store = player.store;
        Play.Press("广告");
        Assert.Equal("門口 DM", Play.Find<UITTFLabel>("广告_名称_0").text);
        Assert.Equal("？", Play.Find<UITTFLabel>("广告_名称_1").text);
        float money = player.money;
        // Short of its price the advert is not bought.
        player.money = 4999f;
        Play.Press("广告_投广告_0");
        Assert.Equal(4999f, player.money);
        Assert.Empty(store.data.advertEffect.effects);
        player.money = money;
        Play.Press("广告_投广告_0");
        Assert.Equal(money - 5000f, player.money);
        Assert.Equal(0.1f, store.data.advertEffect.effectValue, 3);
        Play.Press("广告_叉");
        UISprite button = Play.Find<UISprite>("广告");
        Assert.Equal("广告_发光的广告按钮", button.spriteName);

        // While it lasts customers come 1.1 times as fast and pay 1.1 times the price.
        store.data.clientSpawner.nextSpawnTime = 10f;
        Play.Seconds(1f);
        Assert.Equal(8.9f, store.data.clientSpawner.nextSpawnTime, 2);
        CommonStorage.CommonProduct chips = player.commonStorage.data[0];
        store.data.productStorage.data.Add(new StoreProductStorage.BuyProduct().Init(chips.UID, 5));
        TakedProduct sale = new TakedProduct();
        sale.Init(store);
        sale.productSettingIndex = chips.UID;
        sale.takedCount = 2;
        money = player.money;
        sale.PayForProduct();
        Assert.Equal(money + Mathf.RoundToInt(chips.productSetting.productLevel[0].sellingPrice * 2 * 1.1f), player.money);

        // Its 300 seconds end; at speed 4 that is 75 seconds.
        Play.Press("速度_4");
        Play.Seconds(74f);
        Assert.Equal(0.1f, store.data.advertEffect.effectValue, 3);
        Play.Seconds(1f);
        Assert.Empty(store.data.advertEffect.effects);
        Assert.Equal("广告", button.spriteName);
    }

    [Fact]
    public void AMissionCompletedByItsHookPaysOnceAndUnlocksWhatItNames()
    {
        RuntimeGame game = Play.Game();
        Player player = game.player;
        Play.Press("广告");
        Play.Press("广告_投广告_0");
        Play.Press("广告_叉");
        Assert.True(PlayerHost.FindActive("任务_提示") != null);

        // A comment's thumb dragged to its lowest point stays there when its percent is applied.
        Play.Press("任务");
        UISimplyScrollView comment = game.storeMissionUI.SV_Comment[0];
        comment.SP_thumb.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Input.mousePosition = UICamera.mainCamera.WorldToScreenPoint(comment.SP_thumb.cachedTransform.parent.TransformPoint(new Vector3(190f, comment.min - 10f, 0f)));
        Input.SetMouseButton(0, true);
        UnityHost.RunFrame();
        Input.SetMouseButton(0, false);
        UnityHost.RunFrame();
        comment.UpdatePrecent();
        Assert.Equal(comment.min, comment.SP_thumb.cachedTransform.localPosition.y, 3);

        // 門口 DM (the 19th) waits on page 5 with its award button lit; 派發傳單 after it opens.
        for (int i = 0; i < 4; i++)
        {
            Play.Press("任务_翻页_右");
        }
        Assert.Equal("門口 DM", Play.Find<UITTFLabel>("任务_名称_2").text);
        Assert.True(Play.Find<UISprite>("任务_领奖_2").collider.enabled);
        Assert.True(PlayerHost.FindActive("任务_锁_3") == null);
        float money = player.money;
        int happy = player.happy;
        Play.Press("任务_领奖_2");
        Assert.Equal(money + 5000f, player.money);
        Assert.Equal(happy + 100, player.happy);
        Assert.True(PlayerHost.FindActive("任务_完成_2") != null);
        Play.Press("任务_领奖_2");
        Assert.Equal(money + 5000f, player.money);
        Assert.Equal(happy + 100, player.happy);
        Play.Press("任务_叉");
        Assert.True(PlayerHost.FindActive("任务_提示") == null);

        // Its reward names the next advert, whose purchase completes the next mission.
        Play.Press("广告");
        Assert.Equal("派發傳單", Play.Find<UITTFLabel>("广告_名称_1").text);
        Play.Press("广告_投广告_1");
        Play.Press("广告_叉");
        Assert.True(player.storeMission.missions.Find(m => m.name == "派發傳單").IsSuccess());
    }
}
