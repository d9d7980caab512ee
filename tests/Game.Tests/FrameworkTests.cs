using Xunit;

// The framework the jobs rest on: server JSON decoded by a model's own converter, and a model's notice reaching a
// view model.
[Collection("game")]
public class FrameworkTests
{
    public FrameworkTests(BootedGame game)
    {
    }

    [Fact]
    public void ActorChangesAreDecodedByTheirOwnConverter()
    {
        ActorChanges changes = JSON.Decode<ActorChanges>(
            "{\"money\":{\"91\":120},\"attributes\":{\"3\":{\"1\":5,\"8\":\"US\",\"4\":9}}}");

        Assert.Equal(120L, changes.money[91]);
        Assert.Equal(5L, changes.attributes[3][1]);
        Assert.Equal("US", changes.attributes[3][8]);
        Assert.Null(changes.attributes[3][4]);
    }

    [Fact]
    public void AModelsNoticeReachesTheViewModelThatIsInterested()
    {
        PrizeViewModel prize = APIGame.viewModelManager.prizeViewModel;
        int changes = 0;
        prize.ChangeHandler += () => changes++;

        GameData.actor.Notify("Actor_prizeDashBoard_updated", new ActorPrizeDashboard());
        GameData.actor.Notify("Actor_checkin_updated", null);

        Assert.Equal(1, changes);
    }
}
