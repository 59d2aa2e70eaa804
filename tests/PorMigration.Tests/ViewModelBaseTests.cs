using System.Collections.Generic;
using Xunit;

public class ViewModelBaseTests
{
    private class Model : ViewModelBase
    {
        public bool Assigned;
        private string _Secret;
        public string Secret
        {
            // Assigned keeps SetProperty's result for the latest assignment, so the test can check
            // each set separately.
            set { Assigned = SetProperty(ref _Secret, value); }
        }
    }

    [Fact]
    public void SetPropertyRaisesOnlyWhenTheValueChanges()
    {
        var model = new Model();
        var raised = new List<string>();
        model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

        model.Secret = "a";
        Assert.True(model.Assigned);
        // Repeating "a" must return false and raise nothing, which leaves exactly one "Secret"
        // entry in raised.
        model.Secret = "a";
        Assert.False(model.Assigned);
        Assert.Equal(new[] { "Secret" }, raised);
    }
}
