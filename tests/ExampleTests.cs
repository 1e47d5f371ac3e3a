/*
 * Drives the example API in memory through WebApplicationFactory and checks query binding, JSON
 * reading and writing, and rescaling to a declared accuracy. Send returns the status and body as
 * one tuple, so each assertion can compare both at once.
 */
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Fractions.Tests;

public class ExampleTests : IClassFixture<WebApplicationFactory<Program>>
{
    private readonly HttpClient client;

    public ExampleTests(WebApplicationFactory<Program> factory)
    {
        client = factory.CreateClient();
    }

    private async Task<(HttpStatusCode, string)> Send(HttpRequestMessage request)
    {
        var response = await client.SendAsync(request);
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    private Task<(HttpStatusCode, string)> Get(string query)
        => Send(new HttpRequestMessage(HttpMethod.Get, "/total?" + query));

    private Task<(HttpStatusCode, string)> Post(string json)
        => Send(new HttpRequestMessage(HttpMethod.Post, "/payments")
        {
            Content = new StringContent(json, Encoding.UTF8, "application/json"),
        });

    [Fact]
    public async Task BindsFractionsFromQuery()
    {
        // Query values are minor units at six digits: 1500000 + 250000 = 1750000, printed as
        // 1,750000 because decimal=Comma.
        Assert.Equal((HttpStatusCode.OK, "1,750000"), await Get("amount=1500000&tip=250000&decimal=Comma"));
        Assert.Equal((HttpStatusCode.OK, "2.500000"), await Get("amount=2500000"));
        // An empty tip binds as null and counts as zero, but an empty amount below is rejected.
        Assert.Equal((HttpStatusCode.OK, "2.500000"), await Get("amount=2500000&tip="));

        var (status, body) = await Get("amount=1x");
        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.Contains("Value must be a Fraction.", body);

        (status, body) = await Get("amount=");
        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.Contains("Value must be not null.", body);
    }

    [Fact]
    public async Task ReadsAndWritesJson()
    {
        // JSON accepts a number or a numeric string and writes both back as numbers.
        var (status, body) = await Post("{\"amount\":150,\"tip\":\"2500000\"}");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Contains("\"amount\":150,", body);
        Assert.Contains("\"tip\":2500000,", body);

        // A decimal string and a null for the non-nullable Amount are both rejected.
        Assert.Equal(HttpStatusCode.BadRequest, (await Post("{\"amount\":\"1.5\"}")).Item1);
        Assert.Equal(HttpStatusCode.BadRequest, (await Post("{\"amount\":null}")).Item1);
    }

    [Fact]
    public async Task RescalesToDeclaredAccuracy()
    {
        var (_, body) = await Post("{\"amount\":150}");
        Assert.Contains("\"text\":\"1.50\"", body);
    }
}
