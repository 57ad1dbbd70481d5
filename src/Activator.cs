using UnityEngine;

/// <summary>
/// MonoBehaviour
/// 激活器
/// </summary>
public abstract class Activator : MonoBehaviour 
{
	//是否为激活状态
	protected bool mIsActive = false;
	
	public bool isActive{
		get{return mIsActive;}
	}
	
	//属性
	protected PlayerStore mStore;
	
	//激活
	public virtual void Active(){
		// Only one panel is recorded as active, and the previous one is replaced without its
		// InActive being called. mStore is refreshed on each Active and is null before the first
		// one.
		RuntimeGame.inst.activeMenuUI = this;
		mIsActive = true;
		
		//快捷方式
		mStore = RuntimeGame.inst.player.store;
	}
	
	//失活
	public virtual void InActive(){
		// The record is cleared only if this panel still holds it, so closing an older panel
		// leaves a newer one current. The floor block time below is set on every call either way.
		if(RuntimeGame.inst.activeMenuUI == this){
			RuntimeGame.inst.activeMenuUI = null;
		}
		
		//对非战斗场景的影响
		//1.玩家移动受限制
		RuntimeGame.inst.floorHitBlockTime = 0.3f;
	
		mIsActive = false;
	}
	
	protected virtual void Awake(){
		
	}
	
	protected virtual void Start(){
		
	}
	
	protected virtual void Update(){
		if(mIsActive){
			OnUpdate();
		}
	}
	
	protected virtual void OnGUI(){
		if(mIsActive){
			OnGUIUpdate();
		}
	}
	
	protected virtual void OnUpdate(){
		
	}
	
	protected virtual void OnGUIUpdate(){
		
	}
	
	protected virtual void OnDrawGizmos(){
		
	}
	
	/// <summary>
	/// 设置根节点位置
	/// </summary>
	/// <param name="root">Root.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	protected void SetRootLocal(Transform root,float x,float y){
		float z = root.localPosition.z;
		root.localPosition = new Vector3(x,y,z);
	}
	
	/// <summary>
	/// 隐藏根节点
	/// </summary>
	/// <param name="root">Root.</param>
	protected void HideRoot(Transform root){
		float z = root.localPosition.z;
		// Hides by moving rather than deactivating, so the object and its scripts keep running. z
		// is kept.
		root.localPosition = new Vector3(0,1000000,z);
	}
}
