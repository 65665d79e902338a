using System.Windows;
namespace SelleFen
{
    public partial class App : Application { }
}
