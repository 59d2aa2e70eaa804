/*
 * Empty S3Object class in the ViewModels namespace, holding no state.
 */
namespace PorMigration.ViewModels
{
    class S3Object
    {
        public S3Object()
        {
            
        }
    }
}
