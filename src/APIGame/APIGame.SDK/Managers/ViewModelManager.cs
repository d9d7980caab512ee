/*
 * Keeps one instance per view-model type, created on first request and registered with
 * NotificationCenter for every notification name that instance lists in InterestedNotifications.
 * Each public property is a thin accessor over GetViewModel, so the first read of a property
 * creates its model. Init touches every listed type up front so their observers exist before
 * notifications are posted. DestroyViewModel undoes both the registration and the cache entry,
 * after which the next access builds a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

public class ViewModelManager
{
    /// <summary>
    /// Cache keyed by view-model type, holding at most one instance per type.
    /// </summary>
    private Dictionary<Type, ViewModel> _viewModels = new Dictionary<Type, ViewModel>();


    /// <summary>
    /// Creates T lazily through Activator.CreateInstance, which needs a public parameterless
    /// constructor and throws without one.
    /// </summary>
    protected T GetViewModel<T>() where T : ViewModel
    {
        ViewModel model;
        Type key = typeof(T);

        if (!this._viewModels.TryGetValue(key, out model))
        {
            model = Activator.CreateInstance<T>();

            // Observers are added only when the instance is created, so repeated lookups of a
            // cached instance add no further observers.
            Utils.Each(model.InterestedNotifications(), delegate(string nt)
            {
                NotificationCenter.GetInstance().AddObserver(nt, model.HandleNotification);
            });

            this._viewModels.Add(key, model);
        }

        // The cast succeeds because entries are added only here, and the entry under typeof(T) was
        // created as a T.
        return (model as T);
    }
    #region 手动创建绑定ViewMOdel

    /// <summary>
    /// Each property below returns the cached instance, creating and registering it on first
    /// access.
    /// </summary>
    public LoginViewModel loginViewModel
    {
        get { return GetViewModel<LoginViewModel>(); }
    }

    public MainCityViewModel mainCityViewModel
    {
        get { return GetViewModel<MainCityViewModel>(); }
    }

    public HeaderViewModel headerViewModel
    {
        get { return GetViewModel<HeaderViewModel>(); }
    }

    public HeroesViewModel heroesViewModel
    {
        get { return GetViewModel<HeroesViewModel>(); }
    }

    public FormationViewModel formationViewModel
    {
        get { return GetViewModel<FormationViewModel>(); }
    }

    public StoryViewModel storyViewModel
    {
        get { return GetViewModel<StoryViewModel>(); }
    }
    
    public TrainingGroundsViewModel trainingGroundsViewModel
    {
        get { return GetViewModel<TrainingGroundsViewModel>(); }
    }

    public MercenaryDetailViewModel mercenaryDetailViewModel
    {
        get { return GetViewModel<MercenaryDetailViewModel>(); }
    }

    public EndlessWarModel endlessWarModel
    {
        get { return GetViewModel<EndlessWarModel>(); }
    }

    public ShopViewModel shopViewModel
    {
        get { return GetViewModel<ShopViewModel>(); }
    }

    public OpenChestViewModel openChestViewModel
    {
        get { return GetViewModel<OpenChestViewModel>(); }
    }

    public PrizeCheckInMainPageViewModel prizeCheckInMainPageViewModel
    {
        get { return GetViewModel<PrizeCheckInMainPageViewModel>(); }
    }

    public CombatReportViewModel combatReportViewModel
    {
        get { return GetViewModel<CombatReportViewModel>(); }
    }
    
    public LadderActivatedViewModel ladderActivatedViewModel
    {
        get { return GetViewModel<LadderActivatedViewModel>(); }
    }
    
    public GameAwardViewModel gameAwardViewModel
    {
        get { return GetViewModel<GameAwardViewModel>(); }
    }
    
    public GuildViewModel guildViewModel
    {
        get { return GetViewModel<GuildViewModel>(); }
    }
    
    public TaskViewModel taskViewModel
    {
        get { return GetViewModel<TaskViewModel>(); }
    }

    public ExpeditionsViewModel expeditionsViewModel
    {
        get { return GetViewModel<ExpeditionsViewModel>(); }
    }

    public TrialViewModel trialViewModel
    {
        get { return GetViewModel<TrialViewModel>(); }
    }

    public ChatViewModel chatViewModel
    {
        get { return GetViewModel<ChatViewModel>(); }
    }

    public MineArenaViewModel mineArenaViewModel
    {
        get { return GetViewModel<MineArenaViewModel>(); }
    }

    public RankListViewModel rankListViewModel
    {
        get { return GetViewModel<RankListViewModel>(); }
    }

    public ActivityChallengeViewModel activityChallengeViewModel
    {
        get { return GetViewModel<ActivityChallengeViewModel>(); }
    }
    
    public FriendlyBattleViewModel friendlyBattleViewModel
    {
        get { return GetViewModel<FriendlyBattleViewModel>(); }
    }

    public TvideoWallViewModel tvideoWallViewModel
    {
        get { return GetViewModel<TvideoWallViewModel>(); }
    }

    public AutoChessViewModel autoChessViewModel
    {
        get { return GetViewModel<AutoChessViewModel>(); }
    }

    public ArenaViewModel arenaViewModel
    {
        get { return GetViewModel<ArenaViewModel>(); }
    }

    public PrizeViewModel prizeViewModel
    {
        get { return GetViewModel<PrizeViewModel>(); }
    }

    # endregion
    
        
    /// <summary>
    /// Calls InterestedNotifications again, so it must return the same names as at creation for
    /// every observer to be removed. The cache key is the runtime type, which matches the typeof(T)
    /// key used when the instance was created.
    /// </summary>
    public void DestroyViewModel(ViewModel viewModel)
    {   
        Utils.Each(viewModel.InterestedNotifications(), delegate(string nt)
        {
            NotificationCenter.GetInstance().RemoveObserver(nt, viewModel.HandleNotification);
        });
        Type key = viewModel.GetType();
        this._viewModels.Remove(key);
    }
        
    /// <summary>
    /// Creates each listed view model eagerly, in this order, so each one receives its
    /// notifications before any screen reads it.
    /// </summary>
    public void Init()
    {
        this.GetViewModel<LoginViewModel>();
        this.GetViewModel<MainCityViewModel>();  
        this.GetViewModel<HeaderViewModel>(); 
        this.GetViewModel<HeroesViewModel>(); 
        this.GetViewModel<FormationViewModel>(); 
        this.GetViewModel<StoryViewModel>(); 
        this.GetViewModel<TrainingGroundsViewModel>(); 
        this.GetViewModel<MercenaryDetailViewModel>();
        this.GetViewModel<EndlessWarModel>();
        this.GetViewModel<ShopViewModel>();
        this.GetViewModel<OpenChestViewModel>();
        this.GetViewModel<PrizeCheckInMainPageViewModel>();
        this.GetViewModel<CombatReportViewModel>();

        this.GetViewModel<LadderActivatedViewModel>();
        this.GetViewModel<GuildViewModel>();
        this.GetViewModel<TaskViewModel>();
        this.GetViewModel<ExpeditionsViewModel>();
        this.GetViewModel<TrialViewModel>();
        this.GetViewModel<ChatViewModel>();
        this.GetViewModel<MineArenaViewModel>();
        this.GetViewModel<RankListViewModel>();
        this.GetViewModel<GameAwardViewModel>();
        this.GetViewModel<ActivityChallengeViewModel>();
        this.GetViewModel<FriendlyBattleViewModel>();
        this.GetViewModel<TvideoWallViewModel>();
        this.GetViewModel<AutoChessViewModel>();
        this.GetViewModel<ArenaViewModel>();
        this.GetViewModel<PrizeViewModel>();
    }
}
