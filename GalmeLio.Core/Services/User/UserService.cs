/*
 * Loads the driver profile through the user network service and turns the network result into a
 * service-level result. On success it stores the driver's full name in user settings. Bad-request
 * and no-connection statuses become BadRequest results carrying a localized message, and any other
 * status yields null.
 */
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Network.User.Abstraction;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.User.Abstraction;
using GalmeLio.Core.Settings;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.User
{
    using Localization = GalmeLio.Core.Resources.Localization;
    public class UserService : IUserService
    {
        private readonly IUserNetworkService userNetworkService;
        private readonly IUserSettings userSettings;

        public UserService(IUserNetworkService userNetworkService, IUserSettings userSettings)
        {
            this.userNetworkService = userNetworkService;
            this.userSettings = userSettings;
        }

        public async Task<IResult<object, ErrorServiceResponse>> LoadDriverProfile()
        {

            var profileResult = await userNetworkService.GetDriverProfile();

            // Three outcomes are mapped below. Every other status leaves result null, so callers
            // must check for null as well as for the result's status.
            IResult<object, ErrorServiceResponse> result;
            if (profileResult.IsSuccessful)
            {
                // The stored name is first and last name joined by one space, e.g. "Ana" and "Lee"
                // give "Ana Lee". A null part concatenates as an empty string.
                userSettings.Username = profileResult.Data.FirstName + " " + profileResult.Data.LastName;
                // Success carries no data, so callers read the name from settings rather than from
                // the result.
                result = Result<object, ErrorServiceResponse>.Success(null);
            }
            else if (profileResult.Status == NetworkReponseStatus.BadRequest)
                result = Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() { ErrorMessage = Localization.InvalidCredentials });
            else if (profileResult.Status == NetworkReponseStatus.NoConnection)
                result = Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() { ErrorMessage = Localization.NoConnection });
            else
                result = null;

            return result;
        }
    }
}
