using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.Service.Base.Services.Discovery;

var builder = WebApplication.CreateBuilder(args);

// Null form and body fields are passed on to the back end, which validates them.
builder.Services.AddControllers(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);
// Unversioned controllers are 1.0; ConnectController answers the same paths at 2.0.
builder.Services.AddApiVersioning(options => options.AssumeDefaultVersionWhenUnspecified = true).AddMvc();
// Both schemes are bound from Authentication:Schemes:{name} in the configuration.
builder.Services.AddAuthentication("Bearer").AddJwtBearer().AddJwtBearer("SpaceGate");
builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<IRequestData, RequestData>();
builder.Services.AddSingleton(typeof(IDiscoverableService<>), typeof(DiscoverableService<>));

var app = builder.Build();

app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();
