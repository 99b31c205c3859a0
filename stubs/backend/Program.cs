// Stand-in for the GalmeLio driver backend (https://driver-backend.example in the Core's
// BaseNetworkService), written from the app's callers: the Core's Auth, User, Trips, OnTrip,
// ShiftStart, ShiftEnd and Beacon network services and the models they send and receive.
// In-memory state seeded from seed.json beside the binary (or --seed PATH); endpoints in BackendApp.cs.
// Start: dotnet run --project stubs/backend -- --urls http://127.0.0.1:5080
await GalmeLio.Backend.BackendApp.Build(args).RunAsync();
