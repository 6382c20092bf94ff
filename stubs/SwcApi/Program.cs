// Stand-in for the SWC feasibility web API (not reachable here): every route DataStore calls, on 127.0.0.1,
// answered from the data file (args: port [data file]) and from state kept while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

var port = int.Parse(args[0]);
var data = JsonNode.Parse(File.ReadAllText(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json")));
var sections = data["Sections"].AsArray();
var files = data["Files"].AsArray();
var gate = new object();
var otps = new Dictionary<string, string>();      // mobile number -> last OTP issued
var statuses = new Dictionary<string, string>();  // file number -> status once its feasibility is recorded
var images = new HashSet<string>();               // "file number|image type" uploaded
const string Pending = "Pending for Feasibility";

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.PropertyNameCaseInsensitive = false;
});
var app = builder.Build();

string Text(JsonNode node) => node?.ToString();
JsonNode FindFile(string number) => files.FirstOrDefault(f => Text(f["FileNumber"]) == number);
List<JsonNode> SectionsOf(string mobile) => sections.Where(s => Text(s["ManagerMobileNoField"]) == mobile).ToList();
JsonNode Keyed(string list, string key) => data[list][key ?? ""] ?? new JsonArray();

string Issue(string mobile)
{
    if (SectionsOf(mobile).Count == 0) return "0000";
    var otp = Random.Shared.Next(1000, 10000).ToString();
    lock (gate) otps[mobile] = otp;
    Console.WriteLine($"OTP {mobile} {otp}");
    Console.Out.Flush();
    return otp;
}

var login = app.MapGroup("/api/login");
login.MapGet("/GetOTPForAuthorisedManagers", (string mobilenumber) => Results.Json(Issue(mobilenumber)));
login.MapGet("/ResendOTP", (string mobileNumber) => Results.Json(Issue(mobileNumber)));
login.MapGet("/ConfirmOTP", (string mobilenumber, string otp) =>
{
    lock (gate) return Results.Json(mobilenumber != null && otps.TryGetValue(mobilenumber, out var last) && last == otp);
});

var api = app.MapGroup("/api/Feasibility");
api.MapGet("/GetLatestVersionNoForFeasibilityApp", () => Results.Json(Text(data["LatestVersion"])));
api.MapGet("/GetSectionDetails", (string mobileNumber) => Results.Json(SectionsOf(mobileNumber)));
api.MapGet("/GetAllSchema", () => Results.Json(data["Schemes"]));
api.MapGet("/GetAllCategory", () => Results.Json(data["Categories"]));
api.MapGet("/GetAllWaterMainSize", () => Results.Json(data["WaterMainSizes"]));
api.MapGet("/GetAllPipeTypes", () => Results.Json(data["PipeTypes"]));
api.MapGet("/GetAllSewerageSize", () => Results.Json(data["SewerageSizes"]));
api.MapGet("/GetAllSewerageMainSize", () => Results.Json(data["SewerageMainSizes"]));
api.MapGet("/GetAllRBSSewTariffCategories", () => Results.Json(data["RBSSewerageTariffs"]));
api.MapGet("/GetCategoryWiseAllWaterSizes", (string categoryId) => Results.Json(Keyed("WaterSizes", categoryId)));
api.MapGet("/GetCategoryWiseAllTariffCategories", (string categoryId) => Results.Json(Keyed("TariffCategories", categoryId)));
api.MapGet("/GetDocketListBySectionCode", (string sectionCode) => Results.Json(Keyed("Dockets", sectionCode)));
api.MapGet("/GetMIDChargesApplicableAreaListBySectionCode", (string sectionCode) => Results.Json(Keyed("MIDChargesAreas", sectionCode)));
api.MapGet("/GetFeasibilityConnLayoutMobileAppDetails", (string fileNumber) =>
    Results.Json(data["ConnectionLayouts"][fileNumber ?? ""] ?? new JsonObject()));
api.MapGet("/IsFeasibilityHeaderExist", (string fileNumber) =>
    Results.Json(FindFile(fileNumber)?["IsFeasibilityHeaderExist"]?.GetValue<bool>() ?? false));

api.MapGet("/GetFiles", (string mobileNumber) =>
{
    var codes = SectionsOf(mobileNumber).Select(s => Text(s["SectionCodeField"])).ToList();
    lock (gate)
        return Results.Json(files.Where(f => codes.Contains(Text(f["SectionCode"])) && !statuses.ContainsKey(Text(f["FileNumber"])))
            .Select(f => f.DeepClone()).ToList());
});

api.MapGet("/GetFileStatus", (string fileNumber) =>
{
    if (FindFile(fileNumber) == null) return Results.Json(new object[0]);
    lock (gate) return Results.Json(new[] { new { ConnStatusDescField = statuses.GetValueOrDefault(fileNumber, Pending) } });
});

api.MapPost("/SaveFeasibility", (JsonObject details) =>
{
    var number = Text(details["FileNumber"]);
    if (FindFile(number) == null) return Results.Json($"File number {number} is not found");
    var missing = new[] { "SchemaCode", "AcceptedCategoryCode", "AcceptedWaterSizeCode", "AcceptedSewerageSizeCode", "DocketCode", "TariffCategoryCode" }
        .Where(k => string.IsNullOrEmpty(Text(details[k])))
        .Concat(new[] { "IsConnectionOutsideGHMC", "ApprovalStatus" }.Where(k => (Text(details[k]) ?? "0") == "0")).ToList();
    lock (gate)
    {
        if (statuses.ContainsKey(number)) return Results.Json($"Feasibility is already submitted for file number {number}");
        if (missing.Count > 0) return Results.Json("Feasibility is not saved, please provide " + string.Join(", ", missing));
        var approval = Text(details["ApprovalStatus"]);
        statuses[number] = approval == "1" ? "Feasibility Approved" : approval == "2" ? "Feasibility Rejected" : "Feasibility Submitted";
    }
    return Results.Json($"Feasibility details saved successfully for file number {number}");
});

// DataStore.UploadImage hands on the raw body, so this answer is plain text.
api.MapPost("/SaveFeasibilityImage", (JsonObject image) =>
{
    var number = Text(image["FileNumber"]);
    var type = Text(image["ImageType"]);
    if (FindFile(number) == null) return Results.Text($"File number {number} is not found");
    lock (gate)
        return Results.Text(images.Add(number + "|" + type)
            ? $"Feasibility image saved successfully for file number {number}"
            : $"Feasibility image of type {type} is already uploaded for file number {number}");
});

api.MapPost("/SaveRoadCuttingCharge", (JsonObject cutting) =>
{
    var number = Text(cutting["FileNo"]);
    var road = Text(cutting["RoadType"]);
    var file = FindFile(number);
    if (file == null) return Results.Json($"File number {number} is not found");
    lock (gate)
    {
        var charges = file["RoadCuttingChargeses"].AsArray();
        if (charges.Any(c => Text(c["RoadType"]) == road))
            return Results.Json($"Road cutting details of {road} road are already saved for file number {number}");
        charges.Add(new JsonObject
        {
            ["FileNumber"] = number,
            ["RoadType"] = road,
            ["CuttingLength"] = cutting["CuttingLength"]?.DeepClone(),
            ["CuttingWidth"] = cutting["CuttingWidth"]?.DeepClone(),
            ["CuttingDepth"] = cutting["CuttingDepth"]?.DeepClone(),
        });
    }
    return Results.Json($"Road cutting details saved successfully for file number {number}");
});

api.MapPost("/GetRoadCuttingCharge", (double? btroadLength, bool? btroadLengthSpecified, double? ccroadLength, bool? ccroadLengthSpecified,
    double? orroadLength, bool? orroadLengthSpecified) =>
{
    double Charge(double? length, bool? specified, string road) =>
        specified == false ? 0 : (length ?? 0) * data["RoadCuttingRates"][road].GetValue<double>();
    return Results.Json(Math.Round(Charge(btroadLength, btroadLengthSpecified, "BT") + Charge(ccroadLength, ccroadLengthSpecified, "CC")
        + Charge(orroadLength, orroadLengthSpecified, "ORD"), 2));
});

app.Start();
Console.WriteLine($"Now listening on: http://127.0.0.1:{port}");
Console.Out.Flush();
app.WaitForShutdown();
