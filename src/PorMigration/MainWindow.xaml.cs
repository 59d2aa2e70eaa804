/*
 * Hosts the upload window: it sets an S3Object as DataContext before InitializeComponent and
 * passes drop events to that object's proccessFile.
 */
using System.Windows;
using System.Windows.Controls;

namespace PorMigration
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            DataContext = new S3Object();

            InitializeComponent();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void Dropped_Drop(object sender, DragEventArgs e)
        {
            ((S3Object)DataContext).proccessFile(e);
        }
    }
}
