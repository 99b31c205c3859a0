/*
 * Network calls that upload location, either one last known point or a batch of route points tied
 * to a trip id. Both return an untyped payload with network error data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Services;

namespace GalmeLio.Core.Network
{
    public interface IBeaconNetworkService
    {
        Task<IResult<object, ErrorNetworkResponse>> SendLastKnownLocationAsync(GeoPoint location);

        Task<IResult<object, ErrorNetworkResponse>> SendRoutePointsAsync(List<GeoPoint> locations, string tripId);
    }
}
