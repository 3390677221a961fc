/*
 * Builds a service provider with CAP, the subscribe-context filter and a scoped SubscribeContext,
 * and stores it in App.RootServices. It then fills a published-message row for an order and
 * normalises it with Clear. It parses a namespace@name target, and reads user, namespace and
 * source order back out of a message's headers.
 */
using System;
using System.Collections.Generic;
using DotNetCore.CAP;
using DotNetCore.CAP.Messages;
using Microsoft.Extensions.DependencyInjection;
using VelraTro;
using VelraTro.CAP;
using VelraTro.CAP.Models;

var services = new ServiceCollection();
services.AddScoped<ISubscribeContext, SubscribeContext>();
services.AddCap(x => { }).AddSubscribeFilter<SubscribeContextFilter>();
App.RootServices = services.BuildServiceProvider();

var order = new Order { Code = "A7", Quantity = 3, PlacedAt = new DateTime(2026, 12, 13, 10, 30, 0, DateTimeKind.Utc) };
// ContentMd5 hashes the order's fields, not the Content text. Its names are sorted and lowercased,
// and its date becomes Unix milliseconds.
var row = new CapPublished { Name = " orders.created ", Content = System.Text.Json.JsonSerializer.Serialize(order), ContentMd5 = order.ToMD5() };
// Clear gives the row an Id because it is still zero, and trims the name to "orders.created".
row.Clear();
Console.WriteLine($"published row: id {row.Id}, name '{row.Name}', content md5 {row.ContentMd5}");

// Splits at the at sign: namespace "shop", name "orders". ToString joins them back as
// "shop@orders".
var target = Target.Create("shop@orders");
Console.WriteLine($"target: namespace '{target.Namespace}', name '{target.Name}', written back as '{target}'");

var message = new Message(new Dictionary<string, string>
{
    [CapHeaders.UserId] = "42",
    [CapHeaders.Namespace] = target.Namespace,
    [CapHeaders.SourceParameter] = row.Content,
}, order);
// GetUserId parses "42" to a number. GetSourceParameter deserializes the JSON held in the
// SourceParameter header, not the message body.
Console.WriteLine($"message: user {message.GetUserId()}, namespace '{message.GetNamespace()}', source order {message.GetSourceParameter<Order>().Code}");

public class Order
{
    public string Code { get; set; }
    public int Quantity { get; set; }
    public DateTime PlacedAt { get; set; }
}
