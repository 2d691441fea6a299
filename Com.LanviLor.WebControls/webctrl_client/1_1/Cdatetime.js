// Calendar of DateTimeControl. DateTimecalendar(input) opens, beside the date box, the month of the
// date it holds; a click on a day writes that day into the box as yyyy-M-d, the form the control
// renders and reads back, closes the calendar and runs the box's onchange, which the control
// renders when the page handles DateChanged.
function DateTimecalendar(input, year, month)
{
	var box = document.getElementById("DateTimecalendar");
	if (box) box.parentNode.removeChild(box);
	if (year == null) {
		var p = input.value.split("-");
		var date = new Date(p[0], p[1] - 1, p[2]);
		if (isNaN(date.getTime())) date = new Date();
		year = date.getFullYear();
		month = date.getMonth();
	}
	var first = new Date(year, month, 1);
	year = first.getFullYear();
	month = first.getMonth();
	var days = new Date(year, month + 1, 0).getDate();
	var open = "DateTimecalendar(document.getElementById('" + input.id + "')," + year + ",";
	var html = "<table style='font-size:9pt;background:white;border:1px solid gray'><tr>"
		+ "<td style='cursor:pointer' onclick=\"" + open + (month - 1) + ")\">&lt;</td>"
		+ "<td colspan=5 align=center>" + year + "-" + (month + 1) + "</td>"
		+ "<td style='cursor:pointer' onclick=\"" + open + (month + 1) + ")\">&gt;</td></tr><tr>";
	var names = "\u65e5\u4e00\u4e8c\u4e09\u56db\u4e94\u516d";
	for (var i = 0; i < 7; i++) html += "<td>" + names.charAt(i) + "</td>";
	html += "</tr><tr>";
	for (var i = 0; i < first.getDay(); i++) html += "<td></td>";
	for (var day = 1; day <= days; day++) {
		if (day > 1 && (first.getDay() + day - 1) % 7 == 0) html += "</tr><tr>";
		html += "<td align=right style='cursor:pointer' onclick=\"DateTimecalendarPick('" + input.id
			+ "','" + year + "-" + (month + 1) + "-" + day + "')\">" + day + "</td>";
	}
	box = document.createElement("div");
	box.id = "DateTimecalendar";
	box.style.position = "absolute";
	box.innerHTML = html + "</tr></table>";
	input.parentNode.appendChild(box);
}

function DateTimecalendarPick(id, date)
{
	var input = document.getElementById(id);
	input.value = date;
	var box = document.getElementById("DateTimecalendar");
	box.parentNode.removeChild(box);
	if (input.onchange) input.onchange();
}
