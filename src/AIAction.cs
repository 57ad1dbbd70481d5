/// <summary>
/// Base clerk action whose virtual Update(ClerkAI), Dispose and OnDebugGUI do nothing until
/// overridden.
/// </summary>
public class AIAction
{
    public bool isDebug;
    
    public AIAction()
    {
    }

    public virtual void Update(ClerkAI clerkAI){}

    public virtual void Dispose(){}
    
    public virtual void OnDebugGUI() { }

}
