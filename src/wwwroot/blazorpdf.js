// The viewer's script: pdf.js does each job on the document kept under the viewer's element id.
import { getDocument, GlobalWorkerOptions } from './lib/pdf.min.mjs';

GlobalWorkerOptions.workerSrc = new URL('./lib/pdf.worker.min.mjs', import.meta.url).href;
const viewers = {};
const pagesOf = id => document.querySelector(`#${id} .blazorpdf-pages`);

// kind is PdfSource's number: Url 0, Base64 1, Binary 2.
export async function load(id, kind, source) {
    const viewer = viewers[id] ??= {};
    viewer.key = null;
    try {
        const data = kind == 1 ? Uint8Array.from(atob(source), c => c.charCodeAt(0)) : source;
        viewer.doc = await getDocument(kind == 0 ? source : { data }).promise;
        return { pages: viewer.doc.numPages };
    } catch (e) {
        pagesOf(id).replaceChildren();
        return { name: e.name, message: e.message };
    }
}

async function paint(doc, number, scale, rotation) {
    const page = await doc.getPage(number), viewport = page.getViewport({ scale, rotation });
    const canvas = Object.assign(document.createElement('canvas'), { width: viewport.width, height: viewport.height });
    await page.render({ canvas, viewport }).promise;
    return canvas;
}

// The page, or in scroll mode every page; the newest call wins.
export async function render(id, page, scale, rotation, scroll) {
    const viewer = viewers[id], key = `${scale} ${rotation} ${scroll || page}`;
    if (viewer.key != key) {
        viewer.key = key;
        const canvases = [];
        for (let number = scroll ? 1 : page; number <= (scroll ? viewer.doc.numPages : page); number++) {
            canvases.push(drawOn(viewer, await paint(viewer.doc, number, scale, rotation)));
        }
        if (viewer.key == key) pagesOf(id).replaceChildren(...canvases);
    }
    if (scroll) pagesOf(id).children[page - 1]?.scrollIntoView();
}

function drawOn(viewer, canvas) {
    const pen = canvas.getContext('2d');
    canvas.onpointerdown = e => {
        if (!viewer.drawing) return;
        canvas.setPointerCapture(e.pointerId);
        pen.beginPath();
        pen.moveTo(e.offsetX, e.offsetY);
    };
    canvas.onpointermove = e => {
        if (!canvas.hasPointerCapture(e.pointerId)) return;
        pen.lineTo(e.offsetX, e.offsetY);
        pen.stroke();
    };
    return canvas;
}

export function toggleDrawing(id) {
    viewers[id].drawing = !viewers[id].drawing;
}

// The next page after from, wrapping, whose text holds the words.
export async function find(id, words, from) {
    const doc = viewers[id].doc;
    for (let i = 1; i <= doc.numPages; i++) {
        const number = (from + i - 1) % doc.numPages + 1, { items } = await (await doc.getPage(number)).getTextContent();
        if (items.map(item => item.str).join(' ').toLowerCase().includes(words.toLowerCase())) return number;
    }
    return from;
}

export async function print(id) {
    const doc = viewers[id].doc, sheet = document.body.appendChild(document.createElement('div'));
    sheet.className = 'blazorpdf-print';
    for (let number = 1; number <= doc.numPages; number++) {
        const image = sheet.appendChild(new Image());
        image.src = (await paint(doc, number, 2, 0)).toDataURL();
        await image.decode();
    }
    window.print();
    sheet.remove();
}

export async function download(id) {
    const link = document.createElement('a');
    link.href = URL.createObjectURL(new Blob([await viewers[id].doc.getData()], { type: 'application/pdf' }));
    link.download = 'document.pdf';
    link.click();
}

export async function metadata(id) {
    const { info } = await viewers[id].doc.getMetadata();
    return Object.fromEntries(Object.entries(info).filter(([, value]) => typeof value == 'string'));
}
