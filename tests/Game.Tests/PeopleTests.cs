using System;
using System.Linq;
using SettlersEngine;
using UnityEngine;
using Xunit;
using Need = CharacterSettingData.RequirementType;

// J21 customers and J22 clerks, in the first store (住宅區) of a new game, furnished as the decorate
// panel does it (register, a four-sided shelf, a fridge), stocked as the warehouse and the cargo
// panel do it, and staffed through EmployeeManager as the staff screen does it.
public class PeopleTests
{
    [Fact]
    public void CustomerFindingNothingLeavesUnpaidAndTheNextBuysAndPaysAtTheStaffedRegister()
    {
        RuntimeGame game = Play.Game();
        PlayerStore store = game.player.store;
        ClientAI first = store.clientList[0];
        StoreWidgetManager.Widget[] shelves = Furnish(store);
        store.employeeManager.Employ(0, "收銀員");

        // The shelves hold their kinds of goods but none on them yet.
        Run(30, () => first.data.state == ClientAI.ClientState.LeaveDoor);
        Assert.Equal(ClientAI.PhizType.Unhappy, first.data.phizType);
        Assert.Equal(1, store.noGoodsClientNum);
        Assert.Equal(0, store.hasGoodsClientNum);

        Fill(shelves);
        // The next to come may be the first one again, taken back out of the pool.
        string left = first.data.clientHash;
        ClientAI second = null;
        Run(30, () => (second = store.clientList.Find(o => o.data.clientHash != left)) != null);
        Run(60, () => second.data.state == ClientAI.ClientState.JoinCheckout);
        TakedProduct taken = second.data.takedProduct;
        Assert.True(taken.isTaked);
        Assert.Equal(1, store.hasGoodsClientNum);
        WidgetShelf.ShelfProduct slot = taken.FindProduct();
        Assert.Equal(taken.FindWidget().decorateProduct.setting.limitOfProduct - taken.takedCount, slot.number);
        float price = slot.Product.CommonProduct.productSetting.productLevel[slot.Product.CommonProduct.level].sellingPrice * taken.takedCount;
        float money = game.player.money;

        Run(40, () => second.data.state != ClientAI.ClientState.JoinCheckout);
        Assert.Equal(ClientAI.ClientState.LeaveDoor, second.data.state);
        Assert.Equal(money + price, game.player.money);
        Assert.Equal(ClientAI.PhizType.Happy, second.data.phizType);
        Assert.Equal(1, store.noGoodsClientNum);
    }

    [Fact]
    public void ClerkRestocksFromStorageRestsWhenTiredAndTheCashierServesTheRegister()
    {
        RuntimeGame game = Play.Game();
        PlayerStore store = game.player.store;
        StoreWidgetManager.Widget[] shelves = Furnish(store);
        Fill(shelves[1]);
        store.employeeManager.Employ(0, "店員");
        store.employeeManager.Employ(1, "收銀員");
        Clerk clerk = store.employeeManager.clerks[0].clerk;
        Clerk cashier = store.employeeManager.clerks[1].clerk;
        // Late in the day: this restock is the last the clerk has strength for.
        clerk.power = 35;
        int stored = store.data.productStorage.data.Sum(o => o.count);
        float money = game.player.money;

        WidgetShelf bare = shelves[0].WidgetShelf;
        Run(20, () => bare.data.Sum(o => o.number) > 0 && clerk.cacheAI.data.state != ClerkAI.AIState.SupplyGoods);
        int restocked = bare.data.Sum(o => o.number);
        Assert.True(restocked > 0);
        Assert.Equal(stored - restocked, store.data.productStorage.data.Sum(o => o.count));
        Assert.True(clerk.power < ClerkAI.TIRED_POWER);
        Assert.True(clerk.cacheAI.data.isTakeABreak);

        Run(15, () => clerk.cacheAI.data.state == ClerkAI.AIState.Rest);
        Assert.Equal(store.insideAstar.FindNodePoint(PlayerStore.ASTRTMAP_NODE_REST)[0], clerk.agent.data.positionPoint);
        CheckOutQueue.Queue queue = store.checkoutQueue.queueList[0];
        Assert.Same(cashier, queue.clerk);
        Assert.Equal(new Point(queue.widget.decorateObject.x, queue.widget.decorateObject.y), cashier.agent.data.positionPoint);

        Run(ClerkAI.REST_TIME + 1, () => clerk.cacheAI.data.state != ClerkAI.AIState.Rest);
        Assert.Equal(clerk.data.maxPower, clerk.power);
        Assert.False(clerk.cacheAI.data.isTakeABreak);

        Run(60, () => cashier.power < cashier.data.maxPower);
        Assert.True(game.player.money > money);
    }

    [Fact]
    public void CustomersTakeOnlyGoodsMatchingTheirRequirementByNameClassOrType()
    {
        RuntimeGame game = Play.Game();
        PlayerStore store = game.player.store;
        StoreWidgetManager.Widget shelf = Place(store, "四邊貨架", 9, 4);
        Stock(store, shelf, "衛生紙", "牙刷", "泡麵");
        Fill(shelf);
        Need[] needs = { Need.NAME, Need.CLASS, Need.TYPE, Need.NAME, Need.TYPE };
        string[] names = { "牙刷", "干貨類", "紙品", "啤酒", "日用品類" };
        ClientAI[] customers = names.Select((o, i) => Customer(store, needs[i], o)).ToArray();
        string[] outcome = new string[names.Length];

        // What each took (the product's name), or "-" for leaving without.
        Run(40, () =>
        {
            for (int i = 0; i < customers.Length; i++)
            {
                ClientAIFeature c = customers[i].data;
                if (outcome[i] == null && (c.takedProduct.isTaked || c.state == ClientAI.ClientState.LeaveDoor))
                {
                    outcome[i] = c.takedProduct.isTaked ? game.player.commonStorage.FindProduct(c.takedProduct.productSettingIndex).productSetting.productName : "-";
                }
            }
            return Array.IndexOf(outcome, null) < 0;
        });
        Assert.Equal(new[] { "牙刷", "泡麵", "衛生紙", "-", "-" }, outcome);
    }

    [Fact]
    public void CustomersJoinStaffedShortestLinesFirstKeepTheirPlaceAndLeaveWhenAllAreFull()
    {
        RuntimeGame game = Play.Game();
        PlayerStore store = game.player.store;
        CheckOutQueue checkout = new CheckOutQueue(store);
        Line(checkout, null, 4, 0);
        Line(checkout, new Clerk(), 6, 2);
        CheckOutQueue.Queue quiet = Line(checkout, new Clerk(), 8, 1);
        ClientAI a = Customer(store, Need.NAME, "衛生紙");
        checkout.Join(a);
        Assert.Equal(1, quiet.clients.IndexOf(a));
        Assert.Equal(quiet.path[1], a.agent.target);
        checkout.Join(a);
        Assert.Equal(2, quiet.clients.Count);

        // Lines alike keep their order: the second customer queues behind the first.
        checkout = new CheckOutQueue(store);
        CheckOutQueue.Queue head = Line(checkout, null, 4, 0);
        Line(checkout, null, 6, 0);
        Line(checkout, null, 8, 0);
        Line(checkout, null, 10, 0);
        ClientAI b = Customer(store, Need.NAME, "衛生紙");
        ClientAI c = Customer(store, Need.NAME, "衛生紙");
        checkout.Join(b);
        checkout.Join(c);
        Assert.Equal(new[] { b, c }, head.clients.ToArray());

        checkout = new CheckOutQueue(store);
        Line(checkout, new Clerk(), 4, 3);
        ClientAI d = Customer(store, Need.NAME, "衛生紙");
        checkout.Join(d);
        Assert.Equal(3, checkout.queueList[0].clients.Count);
        Assert.Equal(store.outsideAstar.FindNodePoint(PlayerStore.ASTRTMAP_NODE_STOREDOOR)[0], d.agent.target);
    }

    [Fact]
    public void UnpaidWagesCountEachDayAPaidDayResetsAndTwoUnpaidDaysFireOnTheNextUpdate()
    {
        RuntimeGame game = Play.Game();
        PlayerStore store = game.player.store;
        for (int i = 0; i < 3; i++)
        {
            store.employeeManager.Employ(i, "店員");
        }
        Clerk[] clerks = store.employeeManager.clerks.ConvertAll(o => o.clerk).ToArray();
        float rent = 1000;

        // Day 2: nothing left after the rent, nobody is paid.
        game.player.money = 0;
        NextDay(game);
        Assert.Equal(new[] { 1, 1, 1 }, Array.ConvertAll(clerks, o => o.data.payFailCount));
        Assert.Equal(3, store.employeeManager.clerks.Count);

        // Day 3: the rent and the first wage only; the first clerk's count goes back to 0, the
        // other two reach 2 and the store's next Update fires both (the first firing does it all).
        game.player.money = rent + clerks[0].money;
        NextDay(game);
        Assert.Equal(new[] { 0, 2, 2 }, Array.ConvertAll(clerks, o => o.data.payFailCount));
        Run(1, () => store.employeeManager.clerks.Count < 3);
        Assert.Equal(new[] { clerks[0] }, store.employeeManager.clerks.ConvertAll(o => o.clerk).ToArray());
        Assert.Equal(ClerkAI.AIState.Leave, clerks[1].cacheAI.data.state);
        Assert.Equal(ClerkAI.AIState.Leave, clerks[2].cacheAI.data.state);
        Assert.True(game.player.storeMission.isNoPayClerkMoney);
    }

    // Runs the game clock to the end of the day and one frame into the next.
    static void NextDay(RuntimeGame game)
    {
        game.gameTime = game.gameDay * ClientSpawner.DAY_TIME - 0.01f;
        Run(0.01f, null);
    }

    // Frames of 0.2 s until done (or the time is up); an exception inside a frame fails the test.
    static void Run(float seconds, Func<bool> done)
    {
        UnityHost.frameStep = 0.2f;
        Exception error = null;
        Action<Exception> report = UnityHost.onException;
        UnityHost.onException = e => error = error ?? e;
        for (float t = 0; t < seconds && error == null && (done == null || !done()); t += UnityHost.frameStep)
        {
            UnityHost.RunFrame();
        }
        UnityHost.onException = report;
        Assert.True(error == null, error?.ToString());
        Assert.True(done == null || done(), "not done in " + seconds + " s");
    }

    // A register at (5,2), a four-sided shelf (toilet paper, water, instant noodles) and a fridge
    // (sandwiches) whose goods are bought into the storage but not yet on the shelves.
    static StoreWidgetManager.Widget[] Furnish(PlayerStore store)
    {
        Place(store, "收銀機", 5, 2);
        StoreWidgetManager.Widget shelf = Place(store, "四邊貨架", 9, 4);
        StoreWidgetManager.Widget fridge = Place(store, "冷藏冰箱", 6, 7);
        Stock(store, shelf, "衛生紙", "礦泉水", "泡麵");
        Stock(store, fridge, "三明治");
        return new[] { shelf, fridge };
    }

    // As the decorate panel places a shelf: a new widget facing front at (x,y), on the floor,
    // checked, walled into the map and paid for.
    static StoreWidgetManager.Widget Place(PlayerStore store, string name, int x, int y)
    {
        DecorateStorage.DecorateProduct product = RuntimeGame.inst.player.decorateStorage.groups.SelectMany(o => o.units)
            .First(o => o.setting.decorateName == name && o.setting.decorateClass == "貨架");
        StoreWidgetManager.Widget widget = new StoreWidgetManager.Widget();
        widget.InitOnCreate(store, product.setting.UID, DecorateDirection.Front, 0, 1, 0, 0, 1, 0);
        widget.decorateObject.x = x;
        widget.decorateObject.y = y;
        widget.decorateObject.UpdateItemPlacement();
        store.widgetsManager.widgets.Add(widget);
        store.UpdateAstarMap();
        DecorateObject[] overlaps;
        Assert.False(store.IsCanNotPlaceOnFloor(widget.decorateObject, out overlaps), name + " cannot stand there");
        store.UpdateAstar(widget.decorateObject);
        RuntimeGame.inst.player.money -= product.setting.price;
        widget.isPay = true;
        return widget;
    }

    // As the warehouse buys 100 of each product and the cargo panel gives it a place on the shelf.
    static void Stock(PlayerStore store, StoreWidgetManager.Widget shelf, params string[] products)
    {
        foreach (string name in products)
        {
            CommonStorage.CommonProduct common = RuntimeGame.inst.player.commonStorage.data.Find(o => o.productSetting.productName == name);
            store.data.productStorage.data.Add(new StoreProductStorage.BuyProduct().Init(common.UID, 100));
            RuntimeGame.inst.player.money -= common.CalculateBuyMoney(100);
            Assert.True(DecorateSettingData.IsProductCanSetOnShelf(shelf.decorateProduct.setting, shelf.decorateProduct.level, common.productSetting));
            shelf.WidgetShelf.data.Add(new WidgetShelf.ShelfProduct().Init(store, common.UID));
        }
    }

    // The goods from the storage onto the shelves, as a clerk with strength to spare puts them.
    static void Fill(params StoreWidgetManager.Widget[] shelves)
    {
        int power;
        Array.ForEach(shelves, o => o.SupplyGoods(1000, out power));
    }

    // A customer at the street's 出生点 who wants that one thing.
    static ClientAI Customer(PlayerStore store, Need need, string name)
    {
        CharacterSettingData.CharacterSet set = new CharacterSettingData.CharacterSet();
        set.status = "主妇";
        set.isMan = false;
        set.requirement.Add(new CharacterSettingData.ProductRequirement { type = need, name = name, percent = 100 });
        ClientAI ai = new ClientAI();
        ai.Initialize(store, 0, set.status, set.isMan, 0, 0, 0, set);
        store.clientList.Add(ai);
        return ai;
    }

    // A register's line along column x with that many waiting.
    static CheckOutQueue.Queue Line(CheckOutQueue checkout, Clerk clerk, int x, int waiting)
    {
        CheckOutQueue.Queue queue = new CheckOutQueue.Queue(null);
        queue.clerk = clerk;
        queue.path.AddRange(new[] { new Point(x, 1), new Point(x, 2), new Point(x, 3) });
        queue.clients.AddRange(Enumerable.Range(0, waiting).Select(o => new ClientAI()));
        checkout.queueList.Add(queue);
        return queue;
    }
}
