/*
 * Hosts a web API whose controllers take Fraction values from query strings and JSON bodies
 * through the binder and JSON converter registered at startup. GET /total adds an optional tip to
 * an amount and formats the sum with caller-chosen separators. POST /payments echoes a Payment
 * back.
 */
using Cyvatra.Libraries.CSharp.Fractions;
using Microsoft.AspNetCore.Mvc;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers(options => options.AddFractionBinder())
    .AddNewtonsoftJson(options => options.AddFractionJsonConverter());

var app = builder.Build();
app.MapControllers();
app.Run();

public class Payment
{
    /// <summary>
    /// Per the tests, JSON 150 prints here as "1.50", so 2 sets the number of digits after the
    /// separator.
    /// </summary>
    [CyvatraFraction(2)]
    public Fraction Amount { get; set; }

    public Fraction? Tip { get; set; }
}

[ApiController]
public class PaymentsController : ControllerBase
{
    [HttpGet("/total")]
    public string Total(
        [FromQuery] Fraction amount,
        [FromQuery] Fraction? tip,
        SeparatorType @decimal = SeparatorType.Dot,
        SeparatorType grouping = SeparatorType.None)
    {
        return (amount + (tip ?? Fraction.Zero)).ToString(@decimal, grouping);
    }

    [HttpPost("/payments")]
    public object Create(Payment payment)
    {
        return new { payment.Amount, payment.Tip, Text = payment.Amount.ToString() };
    }
}
