// Stand-in for the game's web services: the sign-in check (a sign-in service), the App Store pay order (a billing
// service: it answers unpaid unless a test sets PayErrorCode), and the voice files' upload and download.
using System.Text.Json;

public static class WebServer
{
    // the ErrCode and ErrorCode that pay_order.php answers: 0, not paid; only a test sets 1
    public static int PayErrorCode = 0;

    public static WebApplication Start(int port, string dataFolder)
    {
        string voiceFolder = Path.Combine(dataFolder, "voiceupload");
        Directory.CreateDirectory(voiceFolder);
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        WebApplication app = builder.Build();
        app.Urls.Add("http://localhost:" + port);
        app.Use(async (context, next) =>
        {
            Console.WriteLine("web: " + context.Request.Method + " " + context.Request.Path + context.Request.QueryString);
            await next();
        });
        app.MapGet("/uc/checksid", (HttpRequest request) =>
        {
            string sessionId = request.Query["sessionId"];
            if (string.IsNullOrEmpty(sessionId))
            {
                return Results.Json(new { code = 10 });
            }
            // the nickname comes as \u escapes, as the sign-in service sends it
            string nickName = string.Concat(("uc_" + sessionId).Select(c => "\\u" + ((int)c).ToString("x4")));
            return Results.Text(JsonSerializer.Serialize(new { code = 1, ucid = sessionId, nickName = nickName }), "application/json");
        });
        app.MapGet("/pay_order.php", () => Results.Text(JsonSerializer.Serialize(new { ErrCode = PayErrorCode, ErrorCode = PayErrorCode }), "application/json"));
        app.MapPost("/voiceupload/upload.php", async (HttpRequest request) =>
        {
            IFormFile file = (await request.ReadFormAsync()).Files["file"];
            using (FileStream saved = File.Create(Path.Combine(voiceFolder, Path.GetFileName(file.FileName))))
            {
                await file.CopyToAsync(saved);
            }
            return "ok";
        });
        app.MapGet("/data/voiceupload/{name}", (string name) =>
        {
            string file = Path.Combine(voiceFolder, Path.GetFileName(name));
            return File.Exists(file) ? Results.File(file, "audio/amr") : Results.NotFound();
        });
        app.StartAsync().Wait();
        return app;
    }
}
