/*
 * Keeps checkout lines for the store's paying counter widgets, assigns clerks to them, and runs
 * each client's pay-and-leave sequence. CheckOutQueue.Update runs once per frame in a fixed order:
 * it drops lines whose widget is gone, creates lines for new counters, rebuilds each line's
 * standing slots, then drives each staffed clerk through collecting money from the front client.
 * Clients and clerks enter through the two Join overloads, which read the same queueList that
 * Update maintains. PayQueue is a separate grid-based line record whose Init must run before Load,
 * Save or InitCalculateQueue, because those use its grid and point list.
 */
using System;
using System.Xml.Serialization;
using SettlersEngine;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CheckOutQueue {

	/// <summary>
	/// Collection progress for the client at the front of one line. The two flags make three
	/// states: waiting (both false), counting down (started, not paid), and paying (both true).
	/// </summary>
	[Serializable]
	public class Collect
	{
		public float collectTime;
		public string clientHash;

		public bool isStartCollectMoney;
		public bool isClientPayMoney;

		public bool isWaiting {
			get {
				return !isStartCollectMoney && !isClientPayMoney;
			}
		}

		public Collect(){
		}

		/// <summary>
		/// Sets the collecting state and loads the countdown with the clerk's full collect time.
		/// Update subtracts frame time from it until it reaches zero.
		/// </summary>
		public void Start(ClientAI client,Clerk clerk)
		{
			clientHash = client.data.clientHash;
			isStartCollectMoney = true;
			isClientPayMoney = false;
			collectTime = clerk.collectMoneySpeed;
		}

		/// <summary>
		/// Returns the record to waiting. clientHash is kept, so Update's hash comparison still
		/// detects when a different client reaches the front.
		/// </summary>
		public void Dispose()
		{
			isStartCollectMoney = false;
			isClientPayMoney = false;
		}
	}

	/// <summary>
	/// One line at one counter widget. Slot i of path is where client i stands, so index 0 is the
	/// front.
	/// </summary>
	[Serializable]
	public class Queue
	{
		public Clerk clerk;
		public StoreWidgetManager.Widget widget;
		public List<SettlersEngine.Point> path;
		public List<ClientAI> clients;
		public Collect collect = new Collect();

		public Queue (StoreWidgetManager.Widget widget){
			this.widget = widget;
			this.path = new List<SettlersEngine.Point> ();
			this.clients = new List<ClientAI> ();
		}

		/// <summary>
		/// True only when slots exist and at least one is free. A line with no clerk can still be
		/// available.
		/// </summary>
		public bool isAvailable{
			get{
				return path.Count > 0 && clients.Count < path.Count;
			}
		}

		/// <summary>
		/// The first free slot. For example, with 5 slots and 2 clients this is path[2].
		/// </summary>
		public SettlersEngine.Point lastPoint{
			get{
				int idx = clients.Count;
				if (idx>=path.Count) {
					Debug.LogError("Idx "+idx+" Path "+path.Count);
				}
				return path [idx];
			}
		}

		/// <summary>
		/// Gives the client's slot only when its index still falls inside the current path.
		/// Otherwise it returns false and a default Point.
		/// </summary>
		public bool IsContainsClient(ClientAI client,out SettlersEngine.Point point){
			if (clients.Contains(client) && path.Count>0) {
				int idx = clients.IndexOf(client);
				if (idx<path.Count) {
					point = path[idx];
					return true;
				}
			}
			point = new SettlersEngine.Point();
			return false;
		}

		/// <summary>
		/// Ignores the client when every slot is taken or the client is already in the line.
		/// </summary>
		public void AddClient(ClientAI client){
			if(clients.Count<path.Count && !clients.Contains(client)){
				clients.Add(client);
			}
		}

		/// <summary>
		/// Clearing widget is what makes CheckOutQueue.Update's RemoveAll drop this line
		/// afterwards.
		/// </summary>
		public void Dispose(){
			widget = null;
			path.Clear();
			path = null;
			clients.Clear();
			clients = null;
		}

		/// <summary>
		/// Rebuilds references from indices into the store's lists, with -1 meaning no clerk or
		/// widget. Client indices are used without a -1 check.
		/// </summary>
		public void Load(PlayerStore store,CheckOutQueueSaveData data){
			if(data.clerkIndex!=-1){
				clerk = store.employeeManager.clerks[data.clerkIndex].clerk;
			}
			if(data.widgetIndex!=-1){
				widget = store.widgetsManager.widgets[data.widgetIndex];
			}
			this.path = data.path;

			clients.Clear();
			for(int i=0;i<data.clientIndex.Count;i++){
				clients.Add(store.clientList[data.clientIndex[i]]);
			}
		}

		/// <summary>
		/// Stores references as list indices so they can be rebuilt by Load against the same store
		/// lists.
		/// </summary>
		public CheckOutQueueSaveData Save(PlayerStore store){
			CheckOutQueueSaveData data = new CheckOutQueueSaveData ();
			if(clerk!=null){
				data.clerkIndex = store.employeeManager.clerks.FindIndex(o=>o.clerk==clerk);
			}
			if(widget!=null){
				data.widgetIndex = store.widgetsManager.widgets.IndexOf(widget);
			}
			data.path = path;
			data.clientIndex = new List<int>();
			for(int i=0;i<clients.Count;i++){
				ClientAI ai = clients[i];
				data.clientIndex.Add(store.clientList.IndexOf(ai));
			}
			return data;
		}

	}

	[NonSerialized]
	[XmlIgnore]
	public PlayerStore store;

	public List<Queue> queueList = new List<Queue>();

	public CheckOutQueue(PlayerStore store){
		this.store = store;
	}

	/// <summary>
	/// Runs the four passes in order: prune lines, create lines, rebuild paths, then drive clerks.
	/// Later passes rely on the earlier ones having removed lines whose widget is null.
	/// </summary>
	public void Update()
	{
		// A zero time scale freezes the whole pass, including collection countdowns.
		if(Timer.timeScale == 0)
			return;
		
		List<StoreWidgetManager.Widget> widgets = store.widgetsManager.widgets;

		for (int i = 0; i < queueList.Count; i++) {
			Queue queue = queueList[i];

			// The counter was removed. The clerk is sent wandering and the line is disposed, which
			// nulls its widget for the RemoveAll below.
			if(!widgets.Contains(queue.widget)){
				if(queue.clerk!=null){
					queue.clerk.cacheAI.TargetRandomPoint();
					queue.clerk.data.animation.StopAnimation();
				}
				queue.Dispose();
				continue;
			}

			// Clients who left the JoinCheckout state are nulled in place and then removed
			// together, so indices do not shift during the loop.
			for(int k=0;k<queue.clients.Count;k++){
				ClientAI  client = queue.clients[k];
				if(client != null && client.data.state != ClientAI.ClientState.JoinCheckout){
					queue.clients[k] = null;
				}
			}
			queue.clients.RemoveAll(o=>o==null);
		}

		queueList.RemoveAll (o=>o.widget==null);

		// Only widgets with the fixed decorate name and isPay set get a line, and each widget gets
		// at most one.
		for(int i=0;i<widgets.Count;i++){
			StoreWidgetManager.Widget widget = widgets[i];
			if(widget.decorateProduct.setting.decorateName != "收銀機"){
				continue;
			}
			if(!widget.isPay)
				continue;
			bool find = false;
			for(int k=0;k<queueList.Count;k++) {
				Queue queue = queueList[k];
				if(queue.widget==widget){
					find = true;
					break;
				}
			}
			if(!find){
				queueList.Add(new Queue(widget));
			}
		}

		// Slots are rebuilt every frame. The first non-wall Stand point that yields a full 5-point
		// path wins at once; otherwise the longest one is kept. For example, results of 3 and then
		// 4 points keep the 4-point path.
		for (int k = 0; k < queueList.Count; k++) {
			Queue queue = queueList[k];
			if(queue.widget!=null){
				queue.path.Clear();
				
				int maxLength = 0;
				
				List<DecorateModelPoint> globalPoints = queue.widget.shelfDec.globalPoint;
				for(int j=0;j<globalPoints.Count;j++){
					DecorateModelPoint globalPoint = globalPoints[j];
					if(globalPoint.type == DecorateModelPointType.Stand){
						if(store.insideAstar.aStar.IsWall(globalPoint.point.x,globalPoint.point.y,null))
							continue;
						List<Point> path = QueueUtility.FindQueue(store,new Point(globalPoint.point),5);
						if(path.Count==5){
							queue.path = path;
							break;
						}else{
							if(path.Count>maxLength){
								maxLength = path.Count;
								queue.path = path;
							}
						}
					}
				}
			}
		}

		for (int i = 0; i < queueList.Count; i++) {
			Queue queue = queueList[i];
			if(queue.clerk!=null){
				Clerk clerk = queue.clerk;
				// A clerk who cannot collect, is on a break or is fired is unassigned. An
				// in-progress collection is reset to waiting so the next clerk starts over.
				if (!clerk.cacheAI.IsCanCollectMoney()) {
					queue.clerk = null;
					if (!queue.collect.isWaiting) {
						queue.collect.Dispose();
					}
					continue;
				}
				if (clerk.cacheAI.data.isTakeABreak) {
					queue.clerk = null;
					if (!queue.collect.isWaiting) {
						queue.collect.Dispose();
					}
					continue;
				}
				if (store.employeeManager.IsFire (queue.clerk)) {
					queue.clerk = null;
					if (!queue.collect.isWaiting) {
						queue.collect.Dispose();
					}
					continue;
				}
				
				// Each frame the clerk is sent to the counter's object position. SteerTarget means
				// still walking, and Stopped means arrived.
				clerk.agent.target = new Point(queue.widget.decorateObject.x,queue.widget.decorateObject.y);
				
				switch(clerk.agent.state){
				case SpatialAStarAgent.AgentState.SteerTarget:
					clerk.data.animation.StopAnimation();
					break;
				case SpatialAStarAgent.AgentState.Stopped:
					// Once arrived, the clerk turns toward slot 0, the front client. The 20 *
					// deltaTime lerp factor makes the turn quick but smooth.
					if(queue.path.Count>0){
						Vector3 point0 = clerk.agent.LocalToWorld(queue.path[0]);
						Vector3 dir = point0 - clerk.agent.worldPosition;
						dir.y = 0;
						if(dir.sqrMagnitude>0){
							clerk.agent.worldRotation = Quaternion.Lerp(clerk.agent.worldRotation,Quaternion.LookRotation(dir),20 * Timer.deltaTime);
							if(clerk.cacheTransform){
								clerk.cacheTransform.rotation = clerk.agent.worldRotation;
							}
						}
					}
					
					if(queue.clients.Count>0){
						ClientAI ai = queue.clients[0];
						// A different client now at the front resets the collection, so the
						// countdown never carries over between clients.
						if(ai.data.clientHash!=queue.collect.clientHash){
							queue.collect.Dispose();
						}
						// Collection starts only after the front client has stopped at its slot.
						if(queue.collect.isWaiting){
							if(ai.agent.state == SpatialAStarAgent.AgentState.Stopped){
								queue.collect.Start(ai,queue.clerk);
							}
						}else{
							if(queue.collect.isStartCollectMoney){
								if(!queue.collect.isClientPayMoney){
									queue.collect.collectTime -= Timer.deltaTime;
									if(queue.collect.collectTime < 0)
										queue.collect.collectTime = 0f;
									// Progress from 0 to 1. For example, with a collect speed of 2
									// and 1.5 remaining, progress is 1 - 1.5/2 = 0.25. The clerk's
									// animation is sampled at that fraction of its length, so it
									// tracks the countdown rather than playing freely.
									float normalizedTime = 1f - queue.collect.collectTime / queue.clerk.collectMoneySpeed;
									
									ai.data.animation.StopAnimation();
									
									if(!ai.data.isRunInBackground){
										clerk.data.animation.PlayAnimation("收银",WrapMode.ClampForever);
										clerk.cacheAnimation.Stop();
										AnimationState anim = clerk.cacheAnimation["收银"];
										anim.time = anim.length*normalizedTime;
										anim.weight = 1f;
										anim.enabled = true;
										queue.clerk.cacheAnimation.Sample();
									}
									
									// At full progress the clerk stops, and the client switches to
									// its paying animation.
									if(normalizedTime >= 1f){
										clerk.data.animation.StopAnimation();
										queue.collect.isClientPayMoney = true;
										ai.data.animation.PlayAnimation("给钱",WrapMode.ClampForever);
									}
								}else{
									// Payment completes when the client's animation finishes, or
									// at once when it runs in the background. Then the clerk loses
									// 2 power, the client heads for the door and the line returns
									// to waiting.
									if(!ai.data.isRunInBackground){
										if(ai.data.animation.IsComplete()){
											ai.data.animation.StopAnimation();
											ai.PayMoneySucess();
											clerk.power-=2;
											ai.GotoState(ClientAI.ClientState.LeaveDoor);
											queue.collect.Dispose();
										}
									}else{
										ai.PayMoneySucess();
										clerk.power-=2;
										ai.GotoState(ClientAI.ClientState.LeaveDoor);
										queue.collect.Dispose();
									}
								}
							}
						}
					}
					break;
				}
			}
		}
	}
	

	
	/// <summary>
	/// Editor view of every slot as a small sphere whose green rises along the line. For example,
	/// with 5 slots, slot 4 gets 255 * 0.8 = 204.
	/// </summary>
	public void OnDrawGizmos() {
		if (store == null) {
			return;
		}
		for (int i = 0; i < queueList.Count; i++) {
			Queue queue = queueList[i];
			if(queue.widget!=null){
				for(int k=0;k<queue.path.Count;k++){
					Point mp = queue.path[k];
					
					Vector3 pos = store.insideAstar.LocalToWorld(mp);
					pos.y += 0.5f;
					Gizmos.color = new Color32(0, Convert.ToByte(255*((float)k/queue.path.Count)), 0, 255);
					Gizmos.DrawSphere(pos,0.05f);
				}
			}
		}
	}

	/// <summary>
	/// Called repeatedly for a joining client. If it already holds a slot, it is steered there and
	/// turned to face forward. Otherwise it takes the next free slot or leaves.
	/// </summary>
	public void Join(ClientAI client)
	{
		for (int i = 0; i < queueList.Count; i++) {
			Queue queue = queueList[i];
			Point point;
			if(queue.IsContainsClient(client,out point)){
				client.agent.target = point;
				switch (client.agent.state) {
				case SpatialAStarAgent.AgentState.SteerTarget:
					int idx = queue.clients.IndexOf(client);
					// The front client moving away mid-collection cancels that collection.
					if(idx == 0 && !queue.collect.isWaiting){
						queue.collect.Dispose();
					}
					client.data.animation.StopAnimation();
					break;
				case SpatialAStarAgent.AgentState.Stopped:
					if(queue.collect.clientHash!=client.data.clientHash)
						client.data.animation.StopAnimation();
					// The front client faces the counter's shelf, and any other client faces the
					// slot ahead of it. The index is at least 1 in the else branch, so index-1 is
					// valid.
					int index = queue.clients.IndexOf(client);
					if(index==0){
						if(!client.data.isRunInBackground){
							ShelfDecorate shelf =queue.widget.shelfDec;
							Vector3 lookAt = client.agent.LocalToWorld(new Point(shelf.x,shelf.y));
							Vector3 dir = lookAt - client.cacheTransform.position;
							dir.y = 0;
							if(dir.sqrMagnitude>0){
								client.agent.worldRotation = Quaternion.Lerp(client.agent.worldRotation,Quaternion.LookRotation(dir),20 * Timer.deltaTime);
								client.cacheTransform.rotation = client.agent.worldRotation;
							}
						}
					}else{
						Point pointAhead = queue.path[index-1];
						Vector3 lookAt = client.agent.LocalToWorld(pointAhead);
						Vector3 dir = lookAt - client.agent.worldPosition;
						dir.y = 0;
						if(dir.sqrMagnitude>0){
							client.agent.worldRotation = Quaternion.Lerp(client.agent.worldRotation,Quaternion.LookRotation(dir),20 * Timer.deltaTime);
							if(!client.data.isRunInBackground){
								client.cacheTransform.rotation = client.agent.worldRotation;
							}
						}
					}
					break;
				}
				return;
			}
		}

		// Staffed lines come first, so a new client picks the shortest staffed line that has room
		// before any unstaffed one.
		SortQueue();

		for (int i = 0; i < queueList.Count; i++) {
			Queue queue = queueList[i];
			if(queue.isAvailable){
				Point point = queue.lastPoint;
				client.agent.target = point;
				queue.AddClient(client);
				return;
			}
		}

		// No line has room, so the client walks to the named exit target and switches to LeaveDoor
		// once it has stopped.
		client.agent.TargetTo("大门");
		switch (client.agent.state) {
		case SpatialAStarAgent.AgentState.Stopped:
			client.GotoState(ClientAI.ClientState.LeaveDoor);
			break;
		}
	}

	/// <summary>
	/// A clerk already serving a line keeps it. Otherwise it takes the first unstaffed line in the
	/// current list order, or wanders when every line is staffed.
	/// </summary>
	public void Join(Clerk clerk){
		for (int i = 0; i < queueList.Count; i++) {
			Queue queue = queueList[i];
			if(queue.clerk==clerk)
				return;
		}

		for (int i = 0; i < queueList.Count; i++) {
			Queue queue = queueList[i];
			if(queue.clerk==null){
				queue.clerk = clerk;
				return;
			}
		}

		clerk.cacheAI.TargetRandomPoint();
	}

	/// <summary>
	/// Staffed lines sort before unstaffed ones. Staffed lines sort by client count ascending, and
	/// two unstaffed lines compare as equal.
	/// </summary>
	private void SortQueue(){
		queueList.Sort(delegate(Queue x, Queue y) {

				if(x.clerk!=null && y.clerk!=null){
					return x.clients.Count.CompareTo(y.clients.Count);
				}else{
					if(x.clerk == null && y.clerk!=null){
						return 1;
					}else{
						return x.clerk==null?0:-1;
					}
				}
			});
	}

	/// <summary>
	/// Disposes every line and empties the list.
	/// </summary>
	public void Dispose () {
		for (int i = 0; i < queueList.Count; i++) {
			Queue queue = queueList[i];
			queue.Dispose();
		}
		queueList.Clear();
	}
}

/// <summary>
/// A counter line laid out on a width × height grid of map nodes. Its persistent fields live in
/// data, and live references are rebuilt from indices on Load.
/// </summary>
[Serializable]
public class PayQueue {

	[Serializable]
	public class CheckOutData{
		public bool isCheckOuting;
		public int aiIndex;
		public float time;
		[XmlIgnore]
		public ClientAI ai;

		public CheckOutData(){

		}
	}

	/// <summary>
	/// Flat, serializable copy of a PayQueue's state. Object references are stored as indices into
	/// the store's lists.
	/// </summary>
	[Serializable]
	public class CheckOutSaveData
	{
		public int width;
		public int height;
		public List<PayQueueManager.MapNode> queuePoint = new List<PayQueueManager.MapNode>();
		public List<PayQueueManager.MapNode> closeList = new List<PayQueueManager.MapNode>();
		public int blockPointIndex;
		public List<int> aiQueue = new List<int>();
		public float[] color;
		public bool isComplete;
		public bool isPlayback;
		public int limitLenght;
		public int step;
		public int playbackStep;
		public int maxStep;
		public int maxLength;
		public int storeWidgetIndex;
		public int clerkIndex;
		public bool isAvailable = true;
		public float[] direction = new float[2];
		public CheckOutData checkoutData = new CheckOutData();
	}

	[XmlIgnore]
	public StoreWidgetManager.Widget Widget;

	[XmlIgnore]
	public Clerk clerk;

	[XmlIgnore]
	public List<PayQueueManager.MapNode> queuePoint;

	[XmlIgnore]
	public PayQueueManager.MapNode[,] closeList;

	public CheckOutSaveData data = new CheckOutSaveData();

	[XmlIgnore]
	public List<ClientAI> aiQueue = new List<ClientAI>();

	public PayQueue(){
	}

	

	/// <summary>
	/// Flattens the grid row by row, with y outer and x inner, so node (x, y) lands at index y *
	/// width + x. For example, with width 3, node (1, 2) goes to index 7.
	/// </summary>
	public void Save(){
		data.storeWidgetIndex = RuntimeGame.inst.player.store.widgetsManager.widgets.IndexOf(Widget);
		data.clerkIndex = RuntimeGame.inst.player.store.employeeManager.clerks.FindIndex(o=>o.clerk==clerk);
		data.queuePoint.Clear();
		data.queuePoint = new List<PayQueueManager.MapNode>(queuePoint);

		data.closeList.Clear();
		for(int y = 0;y < closeList.GetLength(1);y++){
			for(int x = 0;x < closeList.GetLength(0);x++){
				data.closeList.Add(closeList[x,y]);
			}
		}
		data.aiQueue.Clear();
		for(int i=0;i<aiQueue.Count;i++){
			int clientIndex = RuntimeGame.inst.player.store.clientList.IndexOf(aiQueue[i]);
			data.aiQueue.Add(clientIndex);
		}
		data.checkoutData.aiIndex = RuntimeGame.inst.player.store.clientList.IndexOf(data.checkoutData.ai);
	}

	/// <summary>
	/// Needs Init first, since it clears queuePoint and writes into the existing closeList. It
	/// reads the grid back in the same row order that Save wrote it.
	/// </summary>
	public void Load(){
		if(data.storeWidgetIndex!=-1){
			this.Widget = RuntimeGame.inst.player.store.widgetsManager.widgets[data.storeWidgetIndex];
		}
		if(data.clerkIndex!=-1){
			this.clerk = RuntimeGame.inst.player.store.employeeManager.clerks[data.clerkIndex].clerk;
		}
		queuePoint.Clear();
		queuePoint = new List<PayQueueManager.MapNode>(data.queuePoint);

		int idx = 0;
		for(int y = 0;y < data.height;y++){
			for(int x = 0;x < data.width;x++){
				closeList[x,y] = data.closeList[idx];
				idx++;
			}
		}

		aiQueue.Clear();
		for(int i=0;i<data.aiQueue.Count;i++){
			int clientIndex = data.aiQueue[i];
			if(clientIndex!=-1){
				aiQueue.Add(RuntimeGame.inst.player.store.clientList[clientIndex]);
			}else{
				// An unresolved client index is logged and skipped, so aiQueue can come back
				// shorter than what was saved.
				Debug.LogError(string.Format("找不到顾客对象"));
			}
		}
		if(data.checkoutData.aiIndex !=-1){
			data.checkoutData.ai = RuntimeGame.inst.player.store.clientList[data.checkoutData.aiIndex];
		}
	}

	/// <summary>
	/// Seeds the point list with the start node (x, y) and builds a grid in which each node records
	/// its own coordinates. It also picks a random color with 0.8 alpha.
	/// </summary>
	public void Init(int x, int y,int width, int height, StoreWidgetManager.Widget unit)
	{
		data.width = width;
		data.height = height;
		data.color = new float[] {UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 0.8f};
		
		queuePoint = new List<PayQueueManager.MapNode> ();
		queuePoint.Add (new PayQueueManager.MapNode { x = x,  y = y});
		closeList = new PayQueueManager.MapNode[width,height];
		for (int j = 0; j < height; j++) {
			for (int i = 0; i < width; i++) {
				closeList[i,j] = new PayQueueManager.MapNode { x = i, y = j };
			}
		}
		this.data.isAvailable = true;
		this.Widget = unit;
	}
	
	/// <summary>
	/// Resets the step counters and the completion and playback flags, and clears every wall mark,
	/// before a new calculation bounded by limit.
	/// </summary>
	public void InitCalculateQueue(int limit)
	{
		this.data.isComplete = false;
		this.data.isPlayback = false;
		this.data.step = 0;
		this.data.playbackStep= 0;
		this.data.maxStep = 0;
		this.data.maxLength = 0;
		this.data.limitLenght = limit;
		for (int j = 0; j < closeList.GetLength(1); j++) {
			for (int i = 0; i < closeList.GetLength(0); i++) {
				closeList[i,j].isWall=false;
			}
		}
	}
	
	public bool ContainsClient(ClientAI ai){
		return aiQueue.Contains(ai);
	}
	
	/// <summary>
	/// Releases references and empties the lists. checkoutData is nulled along with its client.
	/// </summary>
	public void Dispose(){
		data.checkoutData.ai = null;
		data.checkoutData = null;
		Widget = null;
		clerk = null;
		queuePoint.Clear();
		closeList = null;
		aiQueue.Clear();
	}
}
