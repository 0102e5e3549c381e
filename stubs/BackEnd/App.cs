// Stand-in for the sw back end, which can't be had here: not the real server. All state is held in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.galnotia.sw.model.client.system;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BackEnd
{
    public record PasswordChange(string PasswordCurrent, string PasswordNew);

    public static class App
    {
        public static WebApplication Build(string[] Args)
        {
            WebApplicationBuilder Builder = WebApplication.CreateBuilder(new WebApplicationOptions() { Args = Args, ContentRootPath = AppContext.BaseDirectory });
            Builder.Services.AddProblemDetails();
            WebApplication App = Builder.Build();

            Credential User = App.Configuration.GetSection("User").Get<Credential>();
            List<Mandate> Mandates = App.Configuration.GetSection("Mandates").Get<List<Mandate>>();
            ConcurrentDictionary<Guid, Session> Sessions = new ConcurrentDictionary<Guid, Session>();

            // 0.) Fehler wie ein echter Server mit einem Body (ProblemDetails) beantworten
            App.UseStatusCodePages();

            // 1.) Die Session-Id vorn im Pfad prüfen und abnehmen; ohne Session-Id kommt "//sw/..." an
            App.Use(async (Context, Next) =>
            {
                string Path = Context.Request.Path.Value ?? "";
                string[] Parts = Path.Split('/', 3);

                if (Path.StartsWith("//")) Path = Path.Substring(1);
                else if (Parts.Length == 3 && Guid.TryParse(Parts[1], out Guid SessionId))
                {
                    if (!Sessions.ContainsKey(SessionId))
                    {
                        Context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        return;
                    }
                    Context.Items["SessionId"] = SessionId;
                    Path = "/" + Parts[2];
                }

                Context.Request.Path = Path;
                await Next(Context);
            });
            App.UseRouting();

            // 2.) Ping und Login ohne Session
            RouteGroupBuilder SessionGroup = App.MapGroup("/sw/core/system/session");
            SessionGroup.MapGet("/ping", () => Results.Ok());
            SessionGroup.MapPost("/login", (Credential Credential) =>
            {
                if (Credential?.Username != User.Username || Credential?.Password != User.Password) return Results.Unauthorized();

                Session NewSession = new Session() { Id = Guid.NewGuid(), IsAuthenticated = true };
                Sessions[NewSession.Id] = NewSession;
                return Results.Ok(NewSession);
            });

            // 3.) Alles andere nur mit einer ausgegebenen Session
            RouteGroupBuilder Authenticated = SessionGroup.MapGroup("").AddEndpointFilter(RequireSession);
            Authenticated.MapGet("/logout", (HttpContext Context) =>
            {
                Sessions.TryRemove(SessionIdOf(Context), out _);
                return Results.Ok();
            });
            Authenticated.MapPost("/change/password", (PasswordChange PasswordChange) =>
            {
                if (PasswordChange.PasswordCurrent != User.Password || string.IsNullOrEmpty(PasswordChange.PasswordNew)) return Results.BadRequest();

                User.Password = PasswordChange.PasswordNew;
                return Results.Ok();
            });
            Authenticated.MapGet("/get/mandate", () => Results.Ok(Mandates));
            Authenticated.MapPost("/register/mandate/{MandateId:guid}", (Guid MandateId) =>
                Mandates.Any(Mandate => Mandate.Id == MandateId) ? Results.Ok() : Results.NotFound());

            Morpheus.Map(App.MapGroup("/sw/local/morpheus/dox").AddEndpointFilter(RequireSession), App.Configuration);

            return App;
        }


        public static Guid SessionIdOf(HttpContext Context)
        {
            return (Guid)Context.Items["SessionId"];
        }


        private static async ValueTask<object> RequireSession(EndpointFilterInvocationContext Context, EndpointFilterDelegate Next)
        {
            return Context.HttpContext.Items.ContainsKey("SessionId") ? await Next(Context) : Results.Unauthorized();
        }

    }

}
