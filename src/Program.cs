/*
 * Builds the web app, chooses SQL Server when configured, seeds the database, then wires
 * middleware, Swagger and controllers.
 */
using LANBERO.Web;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);

// A missing or non-boolean setting leaves useSqlServer false.
bool.TryParse(builder.Configuration["SiteSettings:UseSqlServer"], out var useSqlServer);
builder.RegisterWeb(useSqlServer ? (config, options) => options.UseSqlServer(builder.Configuration.GetConnectionString("DefaultConnection")) : null!);

var app = builder.Build();
app.SeedDataBase(builder);
app.UseWeb();
app.UseWebAuth();
app.UseSwagger();
app.MapControllers();
app.Run();
