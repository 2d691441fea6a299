// Client check of ConfineValidator, called by ASP.NET's client validation with the validator's
// element. CheckType is "String|Int|Float,<min>,<max>": the bounds of String are its length, of
// Int and Float its value, and an empty bound is no bound. ValidateChars lists characters that
// the value may not hold.
function ConfineValidatorEvaluateIsValid(val)
{
	var id = val.controltovalidate || val.getAttribute("controltovalidate");
	var value = document.getElementById(id).value;
	var chars = val.getAttribute("ValidateChars") || "";
	var type = (val.getAttribute("CheckType") || "").split(",");
	var ok = true, n = value.length;
	for (var i = 0; i < chars.length; i++)
		if (value.indexOf(chars.charAt(i)) >= 0) ok = false;
	if (type[0] == "Int") {
		ok = ok && /^[-+]?\d+$/.test(value);
		n = parseInt(value, 10);
	}
	if (type[0] == "Float") {
		ok = ok && /^[-+]?(\d+\.?\d*|\.\d+)$/.test(value);
		n = parseFloat(value);
	}
	if (type[1] && n < parseFloat(type[1])) ok = false;
	if (type[2] && n > parseFloat(type[2])) ok = false;
	// Mono's Page_ClientValidate leaves showing the validator's text to the check itself.
	if (typeof(ValidatorUpdateDisplay) == "function")
		ValidatorUpdateDisplay(val, ok);
	return ok;
}
