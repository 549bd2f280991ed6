/// <summary>
/// Links an IExploreView to an IExploreRepository: the constructor subscribes the view's
/// SetExploreAp to the repository's AP event and runs UpdateData at once, so the view must be ready
/// when the presenter is built. UpdateData shows the myst button if any stage in the player's
/// explore data is open, stopping at the first one, then pushes the current AP. OnFunc opens the
/// screen matching the chosen kind; other kinds do nothing.
/// </summary>
public class ExplorePresenter
{
    IExploreView view;
    IExploreRepository repository;

    bool showSmokeAni;
    
    public ExplorePresenter(IExploreView view):this(view, new ExploreRepository())
    {}

    public ExplorePresenter(IExploreView view, IExploreRepository repository)
    {
        this.view = view;
        this.repository = repository;
        this.repository.OnUpdateExploreAp += view.SetExploreAp;

        Init();
    }

    void Init()
    {
        UpdateData();
    }

    public void UpdateData()
    {
        if(DataStore.player.Explore.Stage.Count > 0)
        {
            foreach (var item in DataStore.player.Explore.Stage)
            {
                if(DataStore.player.CheckExploreStageOpen(item.Value))
                {
                    view.ShowMystBtn();
                    break;
                }
            }
        }

        view.SetExploreAp(repository.GetExploreAP());
    }

    public void OnFunc(ExploreFuncKind kind)
    {
        switch(kind)
        {
            case ExploreFuncKind.Tavern:
                TavernView.Create();
                break;
            case ExploreFuncKind.EquipmentVendor:
                EquipVendorView.Create();
                break;
            case ExploreFuncKind.Myst:
                QuestView.CreateExploreQuestView();
                break;
            case ExploreFuncKind.Explore:
                ExploreSeaView.Create();
                break;
        }
    }
}
