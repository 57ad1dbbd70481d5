/*
 * Builds and holds the store's cached routes. InitPath finds the spawn, door and exit marker nodes
 * on the outside grid and searches a path from spawn to door and from door to exit. It stores
 * those as the entering and leaving routes. Both routes are created with an empty hash.
 */
using System.Collections.Generic;
using UnityEngine;
using SettlersEngine;

public class StoreAstarPathManger {
    private PlayerStore mStore;
    // 店铺中的路径存储器
    public StoreAstarPath gotoStore;
    public StoreAstarPath leaveStore;

    public StoreAstarPath doorToRest;
    public List<StoreAstarPath> doorToWidget;
    public StoreAstarPathManger(PlayerStore store) {
        mStore = store;
    }

    public void InitPath() {
        gotoStore = new StoreAstarPath(StoreAstarPathType.GotoStore, true, string.Empty);
        leaveStore = new StoreAstarPath(StoreAstarPathType.LeaveMap, true, string.Empty);

        // 刷新路径信息
        var start = mStore.outsideAstar.FindNodePoint("出生点")[0];
        var door = mStore.outsideAstar.FindNodePoint("大门")[0];
        var end = mStore.outsideAstar.FindNodePoint("离开点")[0];

        // Only the first node with each marker name is used. The same p receives both searches,
        // which is safe because SetPath copies the list.
        List<Point> p;
        mStore.outsideAstar.FindPath(true, start.x, start.y, door.x, door.y, out p);
        gotoStore.SetPath(mStore.outsideAstar, p);
        mStore.outsideAstar.FindPath(true, door.x, door.y, end.x, end.y, out p);
        leaveStore.SetPath(mStore.outsideAstar, p);
    }

}
