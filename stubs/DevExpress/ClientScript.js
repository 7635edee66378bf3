// Client side of the DevExpress stand-in controls: dx.init makes window[ClientInstanceName] for each control.
var dx = window.dx || (function () {
    var queue = [], timer = null, byId = {}, all = [], started = false;
    var months = ['Jan', 'Feb', 'Mar', 'Apr', 'May', 'Jun', 'Jul', 'Aug', 'Sep', 'Oct', 'Nov', 'Dec'];
    var tokens = /yyyy|yy|MMM|MM|M|dd|d|HH|H|mm|ss/g;

    function $(id) { return document.getElementById(id); }
    function field(f, name) {
        var i = f.elements[name];
        if (!i) { i = document.createElement('input'); i.type = 'hidden'; i.name = name; f.appendChild(i); }
        return i;
    }
    // Posts the form back: the first call of this moment as __EVENTTARGET/__EVENTARGUMENT, the others in __DXCALLBACKS.
    function post(uid, arg) {
        queue.push([uid || '', arg == null ? '' : String(arg)]);
        if (timer) return;
        timer = setTimeout(function () {
            var f = window.theForm || document.forms[0], first = queue.shift(), rest = [];
            for (var i = 0; i < queue.length; i++) rest.push(encodeURIComponent(queue[i][0]) + '=' + encodeURIComponent(queue[i][1]));
            field(f, '__EVENTTARGET').value = first[0];
            field(f, '__EVENTARGUMENT').value = first[1];
            field(f, '__DXCALLBACKS').value = rest.join('&');
            f.submit();
        }, 0);
    }
    function raise(s, name, e) {
        e = e || {};
        if (s.handlers[name]) s.handlers[name](s, e);
        return e;
    }
    function pad(n, w) { n = String(n); while (n.length < w) n = '0' + n; return n; }
    function formatDate(d, f) {
        return f.replace(tokens, function (t) {
            switch (t) {
                case 'yyyy': return pad(d.getFullYear(), 4);
                case 'yy': return pad(d.getFullYear() % 100, 2);
                case 'MMM': return months[d.getMonth()];
                case 'MM': return pad(d.getMonth() + 1, 2);
                case 'M': return String(d.getMonth() + 1);
                case 'dd': return pad(d.getDate(), 2);
                case 'd': return String(d.getDate());
                case 'HH': return pad(d.getHours(), 2);
                case 'H': return String(d.getHours());
                case 'mm': return pad(d.getMinutes(), 2);
                case 'ss': return pad(d.getSeconds(), 2);
            }
        });
    }
    function parseDate(text, f) {
        var names = [], re = '', last = 0, m, esc = function (s) { return s.replace(/[.*+?^${}()|[\]\\\/]/g, '\\$&'); };
        tokens.lastIndex = 0;
        while ((m = tokens.exec(f))) {
            re += esc(f.substring(last, m.index)) + (m[0] == 'MMM' ? '([A-Za-z]{3})' : '(\\d{1,4})');
            names.push(m[0]);
            last = tokens.lastIndex;
        }
        var r = new RegExp('^\\s*' + re + esc(f.substring(last)) + '\\s*$').exec(text || '');
        if (!r) return null;
        var v = { y: 2000, M: 0, d: 1, H: 0, m: 0, s: 0 };
        for (var i = 0; i < names.length; i++) {
            var n = parseInt(r[i + 1], 10), t = names[i];
            if (t == 'MMM') { for (var k = 0; k < 12; k++) if (months[k].toLowerCase() == r[i + 1].toLowerCase()) v.M = k; }
            else if (t == 'yy') v.y = 2000 + n;
            else if (t.charAt(0) == 'M') v.M = n - 1;
            else v[t.charAt(0)] = n;
        }
        var d = new Date(v.y, v.M, v.d, v.H, v.m, v.s);
        d.setFullYear(v.y);
        return isNaN(d.getTime()) ? null : d;
    }

    function Control(st, props, handlers) {
        this.name = st.name;
        this.uniqueID = st.uid;
        this.st = st;
        this.handlers = handlers;
        for (var k in props) this[k] = props[k];
    }
    Control.prototype = {
        GetMainElement: function () { return $(this.st.id); },
        GetInputElement: function () { return this.GetMainElement(); },
        PerformCallback: function (arg) { post(this.uniqueID, arg); },
        SetVisible: function (b) { var el = this.GetMainElement(); if (el) el.style.display = b ? '' : 'none'; },
        GetText: function () { var el = this.GetInputElement(); return el ? el.value : ''; },
        SetText: function (t) { var el = this.GetInputElement(); if (el) el.value = t == null ? '' : t; },
        GetValue: function () { var t = this.GetText(); return t === '' ? null : t; },
        SetValue: function (v) { this.SetText(v); },
        // Popups: the close box hides them.
        Hide: function () { this.SetVisible(false); }
    };
    function extend(proto) { for (var k in proto) Control.prototype[k] = Control.prototype[k] || proto[k]; }

    // Date editor: its value is a Date read from and written in its EditFormatString.
    extend({
        GetDate: function () { return parseDate(this.GetText(), this.st.format); },
        SetDate: function (d) { this.SetText(d ? formatDate(d, this.st.format) : ''); }
    });
    // Combo box: a select element.
    extend({
        GetSelectedIndex: function () { var el = this.GetMainElement(); return el ? el.selectedIndex : -1; },
        SetSelectedIndex: function (i) { var el = this.GetMainElement(); if (el) el.selectedIndex = i; },
        GetItemCount: function () { var el = this.GetMainElement(); return el ? el.options.length : 0; },
        GetItem: function (i) {
            var el = this.GetMainElement(), o = el && i >= 0 ? el.options[i] : null;
            return o ? { index: i, text: o.text, value: o.value } : null;
        },
        GetSelectedItem: function () { return this.GetItem(this.GetSelectedIndex()); },
        FindItemByValue: function (v) { for (var i = 0; i < this.GetItemCount(); i++) if (this.GetItem(i).value == String(v)) return this.GetItem(i); return null; },
        FindItemByText: function (t) { for (var i = 0; i < this.GetItemCount(); i++) if (this.GetItem(i).text == t) return this.GetItem(i); return null; }
    });
    // Page control: tabs with one content each.
    extend({
        SetActiveTabIndex: function (i) {
            for (var k = 0; k < this.st.tabs; k++) {
                $(this.st.id + '_C' + k).style.display = k == i ? '' : 'none';
                $(this.st.id + '_A' + k).style.fontWeight = k == i ? 'bold' : 'normal';
            }
            $(this.st.id + '_T').value = i;
        }
    });
    // Grid: rows are edited, filtered and called back by posting the grid's commands.
    extend({
        AddNewRow: function () { post(this.uniqueID, 'DXCMD:AddNewRow'); },
        StartEditRow: function (i) { post(this.uniqueID, 'DXCMD:StartEditRow:' + i); },
        UpdateEdit: function () { post(this.uniqueID, 'DXCMD:UpdateEdit'); },
        CancelEdit: function () { post(this.uniqueID, 'DXCMD:CancelEdit'); }
    });

    var kinds = {
        date: {
            GetValue: function () { return this.GetDate(); },
            SetValue: function (d) { this.SetDate(d); }
        },
        combo: {
            GetValue: function () { var it = this.GetSelectedItem(); return it ? it.value : null; },
            SetValue: function (v) { var it = v == null ? null : this.FindItemByValue(v); this.SetSelectedIndex(it ? it.index : -1); },
            GetText: function () { var it = this.GetSelectedItem(); return it ? it.text : ''; },
            SetText: function (t) { var it = this.FindItemByText(t); this.SetSelectedIndex(it ? it.index : -1); }
        }
    };

    function wire(s) {
        var el = s.GetMainElement(), kind = s.st.kind;
        if (!el) return;
        if (kind != 'combo') return;
        el.addEventListener('change', function () {
            var e = raise(s, 'SelectedIndexChanged', { processOnServer: s.st.autoPostBack });
            if (s.st.autoPostBack && e.processOnServer) post('', '');
        });
        if (s.st.index < 0) el.selectedIndex = -1;
    }

    function start() {
        if (started) return;
        started = true;
        for (var i = 0; i < all.length; i++) if (all[i].st.endCallback) raise(all[i], 'EndCallback');
    }
    if (document.readyState == 'loading') document.addEventListener('DOMContentLoaded', start);
    else setTimeout(start, 0);

    return {
        post: post,
        formatDate: formatDate,
        parseDate: parseDate,
        init: function (st, props, handlers) {
            var s = new Control(st, props, handlers), own = kinds[st.kind] || {};
            for (var k in own) s[k] = own[k];
            window[st.name] = byId[st.id] = s;
            all.push(s);
            wire(s);
            return s;
        },
        // A button's onclick: its client Click may set e.processOnServer = false to stay on the client.
        click: function (id, ev) {
            var s = byId[id];
            if (!s) return true;
            if (!s.handlers.Click) return true;
            return !!raise(s, 'Click', { processOnServer: s.st.processOnServer, htmlEvent: ev }).processOnServer;
        },
        // A master row's +/-: shows or hides its detail row and keeps the open ones' keys in the grid's hidden field.
        toggle: function (a, rowId, fieldId, key) {
            var r = $(rowId), f = $(fieldId), open = r.style.display == 'none';
            r.style.display = open ? '' : 'none';
            a.innerHTML = open ? '&minus;' : '+';
            f.value = open ? f.value + key.substring(1) : f.value.replace(key, '|');
            return false;
        },
        filter: function (uid) { post(uid, 'DXCMD:Filter'); }
    };
})();
