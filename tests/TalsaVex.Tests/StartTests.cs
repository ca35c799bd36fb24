using System.Linq;
using SuaveControls.MaterialForms;
using TalsaVex.MainHome;
using TalsaVex.MainView;
using Xamarin.Forms;
using Xunit;

namespace TalsaVex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoginWithoutStoredStaff()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Shown<Page_Login_Awal>();
        }
    }
}
