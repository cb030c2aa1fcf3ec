// Stand-in for the scanner and its browser plug-in, a device that can't be had here. It tells
// its sources and the default one. A scan opens a small dialog in the page, as a scanner driver
// does, where the user chooses the files that stand for the paper in the feeder: one file in
// multi-page mode, one or more in single-page mode, one document each. Each document's name and
// its data in base64 are handed back as chosen, with no image work; the data is kept in
// sessionStorage until the page asks for it.
var LandetorScannerPlugin = {
    sources: ['Flatbed (stand-in)', 'Document feeder (stand-in)'],
    defaultSource: 'Document feeder (stand-in)',

    scan: function (options, done) {
        var dialog = document.createElement('div');
        dialog.id = 'LandetorScannerDialog';
        dialog.style.cssText = 'position:fixed;top:60px;left:60px;padding:12px;background:#fff;border:1px solid #555;box-shadow:2px 2px 8px #888;z-index:1000';
        dialog.innerHTML = '<b></b><p></p><input type="file"/><p><button type="button">Scan</button> <button type="button">Cancel</button></p>';
        dialog.querySelector('b').textContent = options.source;
        dialog.querySelector('p').textContent = (options.multiPage ? 'Multi-page, ' : 'Single-page, ') +
            (options.resolution || 'default') + ' dpi, colour mode ' + options.color + ', ' + options.format +
            '. Choose the ' + (options.multiPage ? 'file' : 'files') + ' in the feeder:';
        var input = dialog.querySelector('input');
        input.multiple = !options.multiPage;
        var buttons = dialog.querySelectorAll('button');
        buttons[1].onclick = function () {
            document.body.removeChild(dialog);
            done([]);
        };
        buttons[0].onclick = function () {
            var files = Array.prototype.slice.call(input.files);
            var names = [];
            var left = files.length;
            if (left == 0) {
                return;
            }
            files.forEach(function (file, index) {
                var reader = new FileReader();
                reader.onload = function () {
                    names[index] = file.name;
                    sessionStorage.setItem('LandetorScanner:' + file.name, reader.result.substring(reader.result.indexOf(',') + 1));
                    if (--left == 0) {
                        document.body.removeChild(dialog);
                        done(names);
                    }
                };
                reader.readAsDataURL(file);
            });
        };
        document.body.appendChild(dialog);
    },

    data: function (name) {
        return sessionStorage.getItem('LandetorScanner:' + name);
    }
};
