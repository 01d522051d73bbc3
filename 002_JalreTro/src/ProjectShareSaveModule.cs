/// <summary>
/// Share save module that writes to the "ProjectShare" registry file, takes its objects from
/// ProjectShareSaveManager.Instance and leaves the save format to ShareSaveModuleBase.
/// </summary>
public class ProjectShareSaveModule : ShareSaveModuleBase
{
    public ProjectShareSaveModule()
    {
        m_FileName = "ProjectShare";
    }

    protected override DynamicObject[] GetDynamicObjects()
    {
        return ProjectShareSaveManager.Instance.GetDynamicObjects();
    }

    protected override StaticObject[] GetStaticObjects()
    {
        return ProjectShareSaveManager.Instance.GetStaticObjects();
    }
}
