// Client script shared by the scan page and the site settings page: the six naming slots that
// fillNamingFormats renders (uxNameFormat0 to uxNameFormat5, each with an itemType), their menu,
// and the format list.
function landetorById(id) {
    return document.getElementById(id);
}

var landetorSlotMenu = null;
var landetorNamingControls = { YEAR: 'uxYearFormatDropDownList', MONTH: 'uxMonthFormatDropDownList', DAY: 'uxDayFormatDropDownList', COUNTER: 'uxCounterTable' };

// Opens a small menu under a slot's arrow to set the slot to Year, Month, Day, Counter, Text or Not set.
function showFormatmenu(link) {
    closeFormatmenu();
    var cell = link.parentNode.parentNode.previousElementSibling;
    var menu = document.createElement('div');
    menu.className = 'landetor-menu';
    [['YEAR', 'Year'], ['MONTH', 'Month'], ['DAY', 'Day'], ['COUNTER', 'Counter'], ['text', 'Text'], ['empty', 'Not set']].forEach(function (choice) {
        var item = document.createElement('div');
        item.textContent = choice[1];
        item.onclick = function () {
            setFormatSlot(cell, choice[0]);
            closeFormatmenu();
        };
        menu.appendChild(item);
    });
    var place = link.getBoundingClientRect();
    menu.style.left = (place.left + window.scrollX) + 'px';
    menu.style.top = (place.bottom + window.scrollY) + 'px';
    document.body.appendChild(menu);
    landetorSlotMenu = menu;
}

function closeFormatmenu() {
    if (landetorSlotMenu) {
        landetorSlotMenu.parentNode.removeChild(landetorSlotMenu);
        landetorSlotMenu = null;
    }
}

function setFormatSlot(cell, itemType) {
    cell.setAttribute('itemType', itemType);
    if (itemType == 'text') {
        cell.innerHTML = "<input type='text' style='width:70px' onchange='onTextElementChange()'/>";
        cell.firstChild.focus();
    } else if (itemType == 'empty') {
        cell.innerHTML = "<i style='padding-left:10px'>Not Set</i>";
    } else {
        cell.innerHTML = "<span style='padding-left:10px'>" + itemType + "</span>";
        var control = landetorById(landetorNamingControls[itemType]);
        control.disabled = false;
        control.removeAttribute('disabled');
    }
    onTextElementChange();
}

// The slots as the comma pattern that fillNamingFormats reads; unset slots are left out.
function getNamingFormat() {
    var parts = [];
    for (var i = 0; i < 6; i++) {
        var cell = landetorById('uxNameFormat' + i);
        var itemType = cell.getAttribute('itemType');
        if (itemType == 'text') {
            parts.push('TEXT=' + cell.getElementsByTagName('input')[0].value);
        } else if (itemType != 'empty') {
            parts.push(itemType);
        }
    }
    return parts.join(',');
}

// Keeps the page's pattern field in step with the slots.
function onTextElementChange() {
    (landetorById('uxFormatName') || landetorById('uxNamingFormat')).value = getNamingFormat();
}

// Multi-page is allowed only for PDF and TIFF, the first two formats.
function LandetorScan_formatchanged() {
    var multi = (landetorById('uxFormatDropDown') || landetorById('uxFormat')).selectedIndex < 2;
    var box = landetorById('uxMultiPageCheckBox');
    if (box) {
        box.disabled = !multi;
        if (!multi) {
            box.checked = false;
            landetorById('uxMultiPageCheckBoxChecked').value = '';
        }
    }
    var multiRadio = landetorById('uxMultiRadio');
    if (multiRadio) {
        multiRadio.disabled = !multi;
        landetorById('uxSingleDocRadio').disabled = !multi;
        if (!multi) {
            landetorById('uxSingleDocRadio').checked = true;
        }
    }
    return true;
}
