// Prints one page of the param table as the grid's page receives it:
//   dotnet run --project 002_WebGridAjaxModels/example -- MIN MAX [NAME]
using System;
using System.Text.Json;
using WebGridAjax.Models;

int minReg = int.Parse(args[0]);
int maxReg = int.Parse(args[1]);
TListResult<TPARAMS> page = args.Length > 2 ? TPARAMS.SelectAll(minReg, maxReg, args[2]) : TPARAMS.SelectAll(minReg, maxReg);
Console.WriteLine(JsonSerializer.Serialize(page.ToJSON(), new JsonSerializerOptions { WriteIndented = true }));
