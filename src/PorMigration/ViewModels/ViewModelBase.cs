/*
 * Plain ViewModelBase class with only an empty constructor, no change notification.
 */
namespace PorMigration.ViewModels
{
    class ViewModelBase
    {
        public ViewModelBase()
        {
        }
    }
}
