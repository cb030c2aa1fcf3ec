// Client script of the scan page: the scanner's sources, saving this library's settings, and
// scanning through the scanner plug-in, then uploading the documents one postback each.
window.onload = function () {
    var list = landetorById('uxScannersDropDownList');
    var selected = landetorById('uxSelectedScanner');
    var sources = landetorById('uxSelectScanner').value == 'true' ? LandetorScannerPlugin.sources : [LandetorScannerPlugin.defaultSource];
    list.options.length = 0;
    sources.forEach(function (source) {
        list.add(new Option(source, source));
    });
    list.value = selected.value;
    if (list.selectedIndex < 0) {
        list.value = LandetorScannerPlugin.defaultSource;
    }
    ScannerChanged();
    var action = landetorById('uxAction').value;
    if (action == 'UPLOAD') {
        showProgress();
        sendDocument();
    } else if (action == 'REDIR') {
        showProgress();
        window.location = landetorById('uxUrl').value;
    } else if (landetorById('uxSettings').value == 'FALSE' && landetorById('uxFiles').value == '') {
        LandetorScan_onclick();
    }
};

function ScannerChanged() {
    landetorById('uxSelectedScanner').value = landetorById('uxScannersDropDownList').value;
    return true;
}

function NamingChanged() {
    landetorById('uxNameFormatingPanel').style.display = landetorById('uxAutoNamingRadio').checked ? 'block' : 'none';
}

function ResetCounter() {
    var counter = landetorById('uxCounterTextBox');
    counter.disabled = false;
    counter.value = '1';
}

function SetCounter() {
    var counter = landetorById('uxCounterTextBox');
    counter.disabled = false;
    counter.focus();
}

// Save settings: the slots become the naming pattern, the counter box the counter to store.
function GetFormation() {
    landetorById('uxNamingFormat').value = getNamingFormat();
    var counter = landetorById('uxCounterTextBox');
    if (counter.value != '') {
        landetorById('uxCounterValue').value = counter.value;
    }
    landetorById('uxSavingSettingsButton').click();
}

function showProgress() {
    landetorById('uxProcessRow').style.display = '';
}

function LandetorScan_onclick() {
    if (landetorById('uxScanDiv').hasAttribute('disabled')) {
        return;
    }
    var typedName = landetorById('uxNameRadio').checked;
    if (typedName && landetorById('uxNameTextBox').value.trim() == '') {
        landetorById('uxError').textContent = landetorById('uxFileNameError').value;
        return;
    }
    landetorById('uxError').textContent = '';
    showProgress();
    LandetorScannerPlugin.scan({
        source: landetorById('uxSelectedScanner').value,
        resolution: landetorById('uxResolution').value,
        color: landetorById('uxColorModeDropDownList').value,
        format: landetorById('uxFormat').value,
        multiPage: landetorById('uxMultiRadio').checked
    }, function (names) {
        if (names.length == 0) {
            landetorById('uxProcessRow').style.display = 'none';
            return;
        }
        landetorById('uxFiles').value = names.join('|');
        landetorById('uxFileName').value = names[0];
        landetorById('uxAutoNamingChecked').value = typedName ? '' : 'checked';
        sendDocument();
    });
}

// Sends the document named in uxFileName.
function sendDocument() {
    landetorById('uxData').value = LandetorScannerPlugin.data(landetorById('uxFileName').value);
    landetorById('uxLandetorScan_Save').click();
}

// Readies each upload: the document is named with the current counter, which the server advances.
function LandetorScan_save() {
    var counter = landetorById('uxCounterTextBox');
    var counterValue = landetorById('uxCounterValue');
    if (counter.value == '') {
        counter.value = counterValue.value;
    } else {
        counterValue.value = counter.value;
    }
    counter.disabled = false;
}
