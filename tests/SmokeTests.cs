using Property;
using Property.Windows;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void Works()
    {
        var p = new Reloadable<int>().Worker(true).Each().ValidationInput(v => new string[0]).Create(1);
        p.Input = 5;
        Assert.Equal(5, p.Value);
    }
}
