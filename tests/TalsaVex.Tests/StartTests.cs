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
    
        [Fact]
        public void SignInStoresStaffAndShowsHome()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            Assert.Equal("STF003", phone.Get(() => MelsaFen.App.StaffLogin.KodeStaff));
            Assert.NotEmpty(phone.Rows("SELECT * FROM ActivitasUser WHERE KodeStaff = 'STF003'"));
        }
    }
}
