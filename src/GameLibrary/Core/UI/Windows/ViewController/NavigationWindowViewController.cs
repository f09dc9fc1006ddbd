namespace GameLibrary.Core.UI.Windows.ViewController
{
    public abstract class NavigationWindowViewController : WindowViewController
    {
        //this class can be empty or contain any aditional configuration needed for future use.
        //Examples; configuration parameters that some specific windows need.
    }
    
}
